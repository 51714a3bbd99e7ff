/*
 * Produces the image for one map tile, identified by source, style, column, row and level, either
 * from a disk cache under TileLocalPath or from web downloads. The constructor picks the cache
 * path and, on a hit, posts a bitmap to the dispatcher at once. Otherwise it starts one
 * WebDownload, or one per missing layer for hybrid and Tianditu road tiles. Completion handlers
 * move each temp file into the cache, merge base and annotation layers with MergePOIImage once
 * both exist, and post the result through OnCompleteAction. IsFinished raises RequestFinished, and
 * TileLocalPath must be set before any request is built.
 */
using ICSharpCode.SharpZipLib.GZip;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Media;

namespace DaldaRen.Tools
{
    public class TileRequest : IDisposable
    {
        /// <summary>
        /// Download for a single-layer tile or for the base layer. It stays null when that layer is
        /// already cached, and FinishWhenLayersComplete treats null as done.
        /// </summary>
        private WebDownload _downloader;
        /// <summary>
        /// Download for the annotation layer. It is started only for hybrid tiles and Tianditu road
        /// tiles, and only when that layer is not cached.
        /// </summary>
        private WebDownload _downloaderPOI;

        /// <summary>
        /// Receives the finished bitmap. Every path invokes it through _dispatcher.BeginInvoke.
        /// </summary>
        Action<ImageSource> _onCompleteAction;
        /// <summary>
        /// Cache path of the tile the caller sees: the single image for satellite and Google or
        /// AMap road tiles, or the merged composite for two-layer tiles. It stays null for a style
        /// outside the three handled.
        /// </summary>
        private string _localFileName;

        /// <summary>
        /// Each BitmapImage is created inside the dispatched action, so it belongs to this
        /// dispatcher's thread.
        /// </summary>
        Dispatcher _dispatcher;
        private int _col;
        private int _row;
        private int _level;
        private MapStyle _mapStyle;
        private MapSource _mapSource;

        /// <summary>
        /// Raised synchronously, on whatever thread sets IsFinished, each time IsFinished is set to
        /// true.
        /// </summary>
        public event EventHandler RequestFinished;

        /// <summary>
        /// Default relative cache root, used until CheckTileLocalPath replaces it.
        /// </summary>
        static TileRequest()
        {
            TileLocalPath = "mapdata";
        }

        /// <summary>
        /// 检查本地地图数据目录.
        /// </summary>
        public static void CheckTileLocalPath()
        {
            // Stays null unless the registry holds a LocalMapPath value.
            string path = null;
            // Opened read-only. The result is null when the key does not exist.
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VELNONIA");
            if (registryKey != null)
            {
                path = (string)registryKey.GetValue("LocalMapPath");
            }

            if (path == null)
            {
                // The fallback is an absolute mapdata folder beside the application's base
                // directory.
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mapdata");
                // The read-only key is closed first, because writing needs the key reopened
                // through CreateSubKey.
                if (registryKey != null)
                    registryKey.Close();
                // Without administrator rights the path is used but not stored.
                try
                {
                    // CreateSubKey opens the key for writing and creates it if it is missing, so
                    // later runs read the stored path instead of falling back.
                    registryKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VELNONIA");
                    registryKey.SetValue("LocalMapPath", path);
                }
                catch (UnauthorizedAccessException) { registryKey = null; }
                catch (System.Security.SecurityException) { registryKey = null; }
            }
            // Closes whichever key is still open: the read-only one when the value was found, or
            // the writable one after a successful write. The catch blocks null it so that a failed
            // write closes nothing.
            if (registryKey != null)
                registryKey.Close();

            // Affects only requests constructed afterwards, because each constructor builds its
            // paths once.
            TileLocalPath = path;
        }

        /// <summary>
        /// 本地地图数据目录，如果为相对目录，则为相对当前目录.
        /// 运行本程序所在的目录相关目录.
        /// </summary>
        public static string TileLocalPath { get; set; }

        private bool _bIsFinished = false;

        /// <summary>
        /// 命令执行回调.
        /// </summary>
        public Action<ImageSource> OnCompleteAction
        {
            get { return _onCompleteAction; }
            set { _onCompleteAction = value; }
        }

        /// <summary>
        /// 瓦片X列.
        /// </summary>
        public int Col
        {
            get { return _col; }
        }

        /// <summary>
        /// 瓦片Y行.
        /// </summary>
        public int Row
        {
            get { return _row; }
        }

        /// <summary>
        /// 缩放级别.
        /// </summary>
        public int Level
        {
            get { return _level; }
        }

        /// <summary>
        /// Setting true raises RequestFinished every time, which is why FinishWhenLayersComplete
        /// checks the flag first. On a cache hit, or when cached layers are merged, the flag is set
        /// inside the constructor, before any subscriber can attach.
        /// </summary>
        public bool IsFinished 
        {
            get
            {
                return _bIsFinished;
            }
            private set
            {
                _bIsFinished = value;
                if (_bIsFinished)
                {
                    if (RequestFinished != null)
                        RequestFinished(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// When the constructor returns, the tile has either resolved from the cache or its
        /// downloads are already running. Note that the arguments run col, row, level, while cache
        /// file names put row before col.
        /// </summary>
        public TileRequest(Action<ImageSource> onCompleteAction, MapStyle mapStyle, MapSource mapSource, int col, int row, int level, Dispatcher dispatcher)
        {
            _col = col;
            _row = row;
            _level = level;
            _onCompleteAction = onCompleteAction;
            _mapStyle = mapStyle;
            _mapSource = mapSource;
            _dispatcher = dispatcher;

            string subpath = string.Empty;
            // Each source has its own subfolder. Tianditu and any unlisted value share the
            // Tianditu folder.
            switch (_mapSource)
            {
                case MapSource.GoogleMap:
                    subpath = System.IO.Path.Combine(TileLocalPath, @"GoogleMap");
                    break;
                case MapSource.AMap:
                    subpath = System.IO.Path.Combine(TileLocalPath, @"AMap");
                    break;
                case MapSource.BaiduMap:
                    subpath = System.IO.Path.Combine(TileLocalPath, @"BaiduMap");
                    break;
                case MapSource.Tianditu:
                default:
                    subpath = System.IO.Path.Combine(TileLocalPath, @"Tianditu");
                    break;
            }
            // The style letter s, h or r picks the subfolder. Level is unpadded, and row and col
            // are zero-padded to six digits, so level 12, row 1708, col 3395 under GoogleMap gives
            // GoogleMap\s\12\001708_003395.jpeg. Values longer than six digits are written in
            // full.
            switch (_mapStyle)
            {
                case MapStyle.Satellite:
                    _localFileName = System.IO.Path.Combine(subpath, string.Format(@"s\{0:D}\{1:D6}_{2:D6}.jpeg", level, row, col));
                    break;
                case MapStyle.Hybird:
                    _localFileName = System.IO.Path.Combine(subpath, string.Format(@"h\{0:D}\{1:D6}_{2:D6}.jpeg", level, row, col));
                    break;
                case MapStyle.Road:
                    _localFileName = System.IO.Path.Combine(subpath, string.Format(@"r\{0:D}\{1:D6}_{2:D6}.jpeg", level, row, col));
                    break;
            }

            // A cache hit needs no download. The bitmap is built on the dispatcher, and IsFinished
            // is set right away, possibly before the queued action runs.
            if (System.IO.File.Exists(_localFileName))
            {
                _dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri(_localFileName)); 
                        _onCompleteAction(bitmap);
                    }));
                
                IsFinished = true;
            }
            else
            {
                // Cache miss. Which URLs and completion handlers are used depends first on the
                // style, then on the source.
                switch (_mapStyle)
                {
                    case MapStyle.Satellite:
                        {
                            string downloadUrl = string.Empty;
                            switch (_mapSource)
                            {
                                case MapSource.GoogleMap:
                                    {
                                        // col, row and level become the x, y and z query
                                        // parameters.
                                        downloadUrl = string.Format(@"http://www.google.com/maps/vt?lyrs=s@183&gl=cn&x={0}&y={1}&z={2}", col, row, level);
                                        break;
                                    }
                                case MapSource.AMap:
                                    {
                                        downloadUrl = string.Format(@"http://webst04.is.autonavi.com/appmaptile?style=6&x={0}&y={1}&z={2}", col, row, level);
                                        break;
                                    }
                                case MapSource.BaiduMap:
                                    {
                                        // BaiduMap satellite tiles come from a service whose path
                                        // is level/row/col, hence the {2}/{1}/{0} order.
                                        downloadUrl = string.Format(@"https://clarity.maptiles.arcgis.com/arcgis/rest/services/World_Imagery/MapServer/tile/{2}/{1}/{0}", col, row, level);
                                        break;
                                    }
                                case MapSource.Tianditu:
                                default:
                                    {
                                        // The WMTS request maps level to TileMatrix, row to
                                        // TileRow and col to TileCol.
                                        downloadUrl = string.Format(@"http://t0.tianditu.com/img_w/esri/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_TOKEN&LAYER=img&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}", col, row, level);
                                        break;
                                    }
                            }
                            // The download goes to a fresh temp file from GetTempFileName, and
                            // DownloadComplete later moves it to _localFileName. The handler is
                            // attached before BackgroundDownloadFile is called.
                            _downloader = new WebDownload(downloadUrl);
                            _downloader.DownloadType = DownloadType.Unspecified;
                            _downloader.SavedFilePath = System.IO.Path.GetTempFileName();
                            _downloader.CompleteCallback += DownloadComplete;
                            _downloader.BackgroundDownloadFile();
                            break;
                        }
                    // A hybrid tile is a satellite base layer (s, the same cache file the
                    // Satellite style uses) with an annotation layer (p) drawn over it, saved as
                    // the h composite. Each layer is downloaded only if it is not already cached.
                    case MapStyle.Hybird:
                        {
                            // These paths are local to the constructor. The completion handlers
                            // rebuild the same paths from the stored fields.
                            string localBaseMapPath = System.IO.Path.Combine(subpath, string.Format(@"s\{0:D}\{1:D6}_{2:D6}.jpeg", level, row, col));
                            string localPoiMapPath = System.IO.Path.Combine(subpath, string.Format(@"p\{0:D}\{1:D6}_{2:D6}.jpeg", level, row, col));

                            string downloadBaseUrl = string.Empty;
                            string downloadPoiUrl = string.Empty;
                            if (!System.IO.File.Exists(localBaseMapPath))
                            {
                                switch (_mapSource)
                                {
                                    case MapSource.GoogleMap:
                                        {
                                            downloadBaseUrl = string.Format(@"http://www.google.com/maps/vt?lyrs=s@183&gl=cn&x={0}&y={1}&z={2}", col, row, level);
                                            break;
                                        }
                                    case MapSource.AMap:
                                        {
                                            downloadBaseUrl = string.Format(@"http://webst04.is.autonavi.com/appmaptile?style=6&x={0}&y={1}&z={2}", col, row, level);
                                            break;
                                        }
                                    case MapSource.Tianditu:
                                    default:
                                        {
                                            downloadBaseUrl = string.Format(@"http://t0.tianditu.com/img_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_TOKEN&LAYER=img&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}", col, row, level);
                                            break;
                                        }
                                }
                                // The base handler stores the file under s and merges only if p
                                // already exists.
                                _downloader = new WebDownload(downloadBaseUrl);
                                _downloader.DownloadType = DownloadType.Unspecified;
                                _downloader.SavedFilePath = System.IO.Path.GetTempFileName();
                                _downloader.CompleteCallback += HybirdPOIBaseImage_DownloadComplete;
                                _downloader.BackgroundDownloadFile();
                            }

                            if (!System.IO.File.Exists(localPoiMapPath))
                            {
                                switch (_mapSource)
                                {
                                    case MapSource.GoogleMap:
                                        {
                                            // The prefix length of Galileo is (3*col + row) % 8,
                                            // which ranges from 0 to 7. For example, col 5 and row
                                            // 2 give 17 % 8 = 1, so s=G. The host, mt0 to mt3, is
                                            // picked by col % 4.
                                            string s = "Galileo".Substring(0, (3 * _col + _row) % 8);
                                            downloadPoiUrl = @"http://mt" + (_col % 4).ToString() + ".google.com/vt/imgtp=png32&lyrs=h@169000000&hl=zh-CN&gl=cn&x=" + _col.ToString() + "&y=" + _row.ToString() + "&z=" + _level.ToString() + "&s=" + s;
                                            break;
                                        }
                                    case MapSource.AMap:
                                        {
                                            downloadPoiUrl = string.Format(@"http://webst02.is.autonavi.com/appmaptile?style=8&x={0}&y={1}&z={2}", col, row, level);
                                            break;
                                        }
                                    case MapSource.Tianditu:
                                    default:
                                        {
                                            downloadPoiUrl = string.Format(@"http://t0.tianditu.com/cia_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_TOKEN&LAYER=cia&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}", col, row, level);
                                            break;
                                        }
                                }

                                // The annotation handler stores the file under p and merges only
                                // if s already exists.
                                _downloaderPOI = new WebDownload(downloadPoiUrl);
                                _downloaderPOI.DownloadType = DownloadType.Unspecified;
                                _downloaderPOI.SavedFilePath = System.IO.Path.GetTempFileName();
                                _downloaderPOI.CompleteCallback += HybirdPOIImage_DownloadComplete;
                                _downloaderPOI.BackgroundDownloadFile();
                            }

                            // Both layers are cached but the composite is missing, as the outer
                            // check already found. They are merged now, synchronously, because no
                            // download will call back.
                            if (_downloader == null && _downloaderPOI == null)
                                MergeCachedLayers(localBaseMapPath, localPoiMapPath);
                            break;
                        }
                    // Google and AMap road tiles are single images handled by DownloadComplete.
                    // Tianditu road tiles are a vector layer (v) plus an annotation layer (c),
                    // merged into r. For any other source no case matches and nothing is started.
                    case MapStyle.Road:
                        {
                            string downloadUrl = string.Empty;
                            string downloadPoiUrl = string.Empty;
                            switch (_mapSource)
                            {
                                case MapSource.GoogleMap:
                                    {
                                        // This URL always uses the mt2 host and a fixed s value,
                                        // unlike the hybrid annotation URL.
                                        downloadUrl = @"http://mt2.google.com/vt/lyrs=m@258000000&hl=zh-CN&gl=CN&src=app&x=" + col.ToString() + "&y=" + row.ToString() + "&z=" + level.ToString() + "&s=Ga";
                                        _downloader = new WebDownload(downloadUrl);
                                        _downloader.DownloadType = DownloadType.Unspecified;
                                        _downloader.SavedFilePath = System.IO.Path.GetTempFileName();
                                        _downloader.CompleteCallback += DownloadComplete;
                                        _downloader.BackgroundDownloadFile();
                                        break;
                                    }
                                case MapSource.AMap:
                                    {
                                        downloadUrl = string.Format(@"http://webrd04.is.autonavi.com/appmaptile?lang=zh_cn&size=1&scale=1&style=8&x={0}&y={1}&z={2}", col, row, level);
                                        _downloader = new WebDownload(downloadUrl);
                                        _downloader.DownloadType = DownloadType.Unspecified;
                                        _downloader.SavedFilePath = System.IO.Path.GetTempFileName();
                                        _downloader.CompleteCallback += DownloadComplete;
                                        _downloader.BackgroundDownloadFile();
                                        break;
                                    }
                                case MapSource.Tianditu:
                                    {
                                        // Same two-layer scheme as the hybrid tiles, with v and c
                                        // in place of s and p.
                                        string localBaseMapPath = System.IO.Path.Combine(subpath, string.Format(@"v\{0:D}\{1:D6}_{2:D6}.jpeg", level, row, col));
                                        string localPoiMapPath = System.IO.Path.Combine(subpath, string.Format(@"c\{0:D}\{1:D6}_{2:D6}.jpeg", level, row, col));

                                        if (!System.IO.File.Exists(localBaseMapPath))
                                        {
                                            downloadUrl = string.Format(@"http://t0.tianditu.com/vec_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_TOKEN&LAYER=vec&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}", col, row, level);
                                            _downloader = new WebDownload(downloadUrl);
                                            _downloader.DownloadType = DownloadType.Unspecified;
                                            _downloader.SavedFilePath = System.IO.Path.GetTempFileName();
                                            _downloader.CompleteCallback += RoadPOIBaseImage_DownloadComplete;
                                            _downloader.BackgroundDownloadFile();

                                        }
                                        if (!System.IO.File.Exists(localPoiMapPath))
                                        {
                                            downloadPoiUrl = string.Format(@"http://t0.tianditu.com/cva_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_TOKEN&LAYER=cva&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}", col, row, level);
                                            _downloaderPOI = new WebDownload(downloadPoiUrl);
                                            _downloaderPOI.DownloadType = DownloadType.Unspecified;
                                            _downloaderPOI.SavedFilePath = System.IO.Path.GetTempFileName();
                                            _downloaderPOI.CompleteCallback += RoadPOIImage_DownloadComplete;
                                            _downloaderPOI.BackgroundDownloadFile();
                                        }
                                        // As for hybrid tiles, two already-cached layers are
                                        // merged here without any download.
                                        if (_downloader == null && _downloaderPOI == null)
                                            MergeCachedLayers(localBaseMapPath, localPoiMapPath);

                                        break;
                                    }
                            }



                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Handles single-layer tiles. The verified temp file becomes the cache file unless it
        /// already exists, and then the bitmap is posted. If Verify or the move throws, the error
        /// is traced and nothing is posted, but the temp file is still deleted and IsFinished is
        /// still set.
        /// </summary>
        private void DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();
                // When the tile already exists, the new download is not used, and the finally
                // block deletes it.
                if (!System.IO.File.Exists(_localFileName))
                {
                    // Level folders such as ...\s\12 are created on demand before the move.
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_localFileName)))
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_localFileName));
                    System.IO.File.Move(downloadInfo.SavedFilePath, _localFileName);
                }

                // Errors while loading the bitmap are only written to debug output, and the
                // caller's action is then not called.
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri(_localFileName));
                        _onCompleteAction(bitmap);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                        Debug.WriteLine(ex.Message);
                    }
                }));
                
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            finally
            {
                // After a successful Move the temp path no longer exists, so only an unused
                // download is deleted here.
                if (System.IO.File.Exists(downloadInfo.SavedFilePath))
                    System.IO.File.Delete(downloadInfo.SavedFilePath);

                // This handler is attached only to _downloader, so this marks the same download
                // that was passed in.
                _downloader.IsComplete = true;
            }

            // This comes after the finally block, so a failed download still finishes the request.
            IsFinished = true;
        }

        /// <summary>
        /// Stores the hybrid base layer. If the annotation layer is already cached, it builds the
        /// composite and posts it. Otherwise the annotation handler does the merge when it
        /// completes. Either way, the request finishes only through FinishWhenLayersComplete.
        /// </summary>
        private void HybirdPOIBaseImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                string subPath = string.Empty;
                // Recomputes the source folder from the fields. It has to agree with the
                // constructor's choice so that the paths below match the ones the constructor
                // checked.
                switch (_mapSource)
                {
                    case MapSource.GoogleMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"GoogleMap");
                        break;
                    case MapSource.AMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"AMap");
                        break;
                    case MapSource.Tianditu:
                    default:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"Tianditu");
                        break;
                }
                // The same s and p paths the constructor built, taken from the stored Level, Row
                // and Col.
                string localBaseMapPath = System.IO.Path.Combine(subPath, string.Format(@"s\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));
                string localPoiMapPath = System.IO.Path.Combine(subPath, string.Format(@"p\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));

                if (!System.IO.File.Exists(localBaseMapPath))
                {
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(localBaseMapPath)))
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localBaseMapPath));
                    System.IO.File.Move(downloadInfo.SavedFilePath, localBaseMapPath);
                }

                // A missing annotation layer means its download is still pending, so nothing is
                // posted yet.
                if (System.IO.File.Exists(localPoiMapPath))
                {
                    // A composite that already exists is reused rather than redrawn.
                    if (!System.IO.File.Exists(_localFileName))
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_localFileName)))
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_localFileName));
                        MergePOIImage(localBaseMapPath, localPoiMapPath, _localFileName);
                    }

                    _dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri(_localFileName));
                            _onCompleteAction(bitmap);
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                            Debug.WriteLine(ex.Message);
                        }
                    }));

                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                // IsComplete is set in finally, so the completion check below counts this layer as
                // done even after a logged failure.
                downloadInfo.IsComplete = true;
                if (System.IO.File.Exists(downloadInfo.SavedFilePath))
                    System.IO.File.Delete(downloadInfo.SavedFilePath);
            }
            // Sits outside the try block, so it runs after success and failure alike.
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Mirror of the base handler for the annotation layer. It stores the layer under p and
        /// merges once the s layer is present.
        /// </summary>
        private void HybirdPOIImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                string subPath = string.Empty;
                switch (_mapSource)
                {
                    case MapSource.GoogleMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"GoogleMap");
                        break;
                    case MapSource.AMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"AMap");
                        break;
                    case MapSource.Tianditu:
                    default:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"Tianditu");
                        break;
                }
                string localBaseMapPath = System.IO.Path.Combine(subPath, string.Format(@"s\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));
                string localPoiMapPath = System.IO.Path.Combine(subPath, string.Format(@"p\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));

                if (!System.IO.File.Exists(localPoiMapPath))
                {
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(localPoiMapPath)))
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localPoiMapPath));
                    System.IO.File.Move(downloadInfo.SavedFilePath, localPoiMapPath);
                }

                // The base layer is present either from the cache or because the base handler has
                // already stored it.
                if (System.IO.File.Exists(localBaseMapPath))
                {
                    if (!System.IO.File.Exists(_localFileName))
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_localFileName)))
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_localFileName));
                        MergePOIImage(localBaseMapPath, localPoiMapPath, _localFileName);
                    }

                    _dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri(_localFileName));
                            _onCompleteAction(bitmap);
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                            Debug.WriteLine(ex.Message);
                        }
                    }));
                }
                
            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                downloadInfo.IsComplete = true;
                if (System.IO.File.Exists(downloadInfo.SavedFilePath))
                    System.IO.File.Delete(downloadInfo.SavedFilePath);
            }
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Road counterpart of the hybrid base handler for Tianditu. It stores the vector layer
        /// under v and merges it with c into the r composite.
        /// </summary>
        private void RoadPOIBaseImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                string subPath = string.Empty;
                switch (_mapSource)
                {
                    case MapSource.GoogleMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"GoogleMap");
                        break;
                    case MapSource.AMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"AMap");
                        break;
                    case MapSource.Tianditu:
                    default:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"Tianditu");
                        break;
                }
                string localBaseMapPath = System.IO.Path.Combine(subPath, string.Format(@"v\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));
                string localPoiMapPath = System.IO.Path.Combine(subPath, string.Format(@"c\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));

                if (!System.IO.File.Exists(localBaseMapPath))
                {
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(localBaseMapPath)))
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localBaseMapPath));
                    System.IO.File.Move(downloadInfo.SavedFilePath, localBaseMapPath);
                }

                // Without the c layer the merge is left to RoadPOIImage_DownloadComplete.
                if (System.IO.File.Exists(localPoiMapPath))
                {
                    if (!System.IO.File.Exists(_localFileName))
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_localFileName)))
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_localFileName));
                        MergePOIImage(localBaseMapPath, localPoiMapPath, _localFileName);
                    }

                    _dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri(_localFileName));
                                _onCompleteAction(bitmap);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                                Debug.WriteLine(ex.Message);
                            }
                        }));
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                downloadInfo.IsComplete = true;
                if (System.IO.File.Exists(downloadInfo.SavedFilePath))
                    System.IO.File.Delete(downloadInfo.SavedFilePath);
            }
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Stores the Tianditu road annotation layer under c and merges once v exists.
        /// </summary>
        private void RoadPOIImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                string subPath = string.Empty;
                switch (_mapSource)
                {
                    case MapSource.GoogleMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"GoogleMap");
                        break;
                    case MapSource.AMap:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"AMap");
                        break;
                    case MapSource.Tianditu:
                    default:
                        subPath = System.IO.Path.Combine(TileLocalPath, @"Tianditu");
                        break;
                }
                string localBaseMapPath = System.IO.Path.Combine(subPath, string.Format(@"v\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));
                string localPoiMapPath = System.IO.Path.Combine(subPath, string.Format(@"c\{0:D}\{1:D6}_{2:D6}.jpeg", this.Level, this.Row, this.Col));

                if (!System.IO.File.Exists(localPoiMapPath))
                {
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(localPoiMapPath)))
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localPoiMapPath));
                    System.IO.File.Move(downloadInfo.SavedFilePath, localPoiMapPath);
                }

                if (System.IO.File.Exists(localBaseMapPath))
                {
                    if (!System.IO.File.Exists(_localFileName))
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_localFileName)))
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_localFileName));
                        MergePOIImage(localBaseMapPath, localPoiMapPath, _localFileName);
                    }

                    _dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri(_localFileName));
                            _onCompleteAction(bitmap);
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                            Debug.WriteLine(ex.Message);
                        }
                    }));
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("Failed: {0}", _localFileName));
                Debug.WriteLine(ex.Message);
            }
            finally
            {
                downloadInfo.IsComplete = true;
                if (System.IO.File.Exists(downloadInfo.SavedFilePath))
                    System.IO.File.Delete(downloadInfo.SavedFilePath);
            }
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Baidu暂时不支持混合地图.
        /// </summary>
        /// <param name="baseImageFileName"></param>
        /// <param name="poiImageFileName"></param>
        /// <param name="destImageFileName"></param>
        private void MergePOIImage(string baseImageFileName, string poiImageFileName, string destImageFileName)
        {
            System.Drawing.Image baseImage = System.Drawing.Image.FromFile(baseImageFileName);
            System.Drawing.Image poiImage = System.Drawing.Image.FromFile(poiImageFileName);
            // Graphics.FromImage throws for indexed pixel formats, so such a base is first redrawn
            // into a 32-bit ARGB bitmap.
            if (DaldaRen.Tools.GraphicsHelper.IsPixelFormatIndexed(baseImage.PixelFormat))
            {
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(baseImage.Width, baseImage.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                    g.DrawImage(baseImage, 0, 0);
                    // The base is drawn first and the annotation second, so the annotation's
                    // transparent pixels let the base show through.
                    g.DrawImage(poiImage, 0, 0);

                    // Save without a format writes a newly created Bitmap as PNG, whatever the
                    // .jpeg file name says.
                    bmp.Save(destImageFileName);
                }
                bmp.Dispose();
            }
            else
            {
                // A non-indexed base is drawn on in memory. The file it was loaded from is not
                // touched, because the result is saved to a different path.
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(baseImage))
                {
                    g.DrawImage(poiImage, 0, 0);
                }

                // Saved in the base image's own format, for example JPEG when the base was loaded
                // from a JPEG file.
                baseImage.Save(destImageFileName);
            }
            // Disposing releases the locks on both source files.
            poiImage.Dispose();
            baseImage.Dispose();
        }

        /// <summary>
        /// 两层均已缓存而合成瓦片缺失时，直接合成并送出.
        /// </summary>
        private void MergeCachedLayers(string baseImageFileName, string poiImageFileName)
        {
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_localFileName)))
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_localFileName));
            MergePOIImage(baseImageFileName, poiImageFileName, _localFileName);
            // The bitmap is decoded on the dispatcher thread, as in the other paths.
            _dispatcher.BeginInvoke(new Action(() => _onCompleteAction(new System.Windows.Media.Imaging.BitmapImage(new Uri(_localFileName)))));
            IsFinished = true;
        }

        /// <summary>
        /// 已启动的各层下载全部结束后，请求才算完成.
        /// </summary>
        private void FinishWhenLayersComplete()
        {
            lock (this)
            {
                if (!IsFinished && (_downloader == null || _downloader.IsComplete) && (_downloaderPOI == null || _downloaderPOI.IsComplete))
                    IsFinished = true;
            }
        }

        /// <summary>
        /// Disposes and forgets both downloads. Cached files and the IsFinished state are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            if (_downloader != null)
            {
                _downloader.Dispose();
                _downloader = null;
            }
            if (_downloaderPOI != null)
            {
                _downloaderPOI.Dispose();
                _downloaderPOI = null;
            }
        }
    }
}
