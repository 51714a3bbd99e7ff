/*
 * Fetches one map tile for a given style, column, row and zoom level, serving it from a disk cache
 * when it can and otherwise downloading it in the background and caching it. Satellite tiles are a
 * single layer; Hybird and Road tiles are built from a base layer and an overlay layer, each
 * cached in its own folder and merged into a third cached file once both exist. All work starts in
 * the GoogleTileRequest constructor; download handlers write files, then post image creation and
 * the caller's callback to the supplied Dispatcher. The static TileLocalPath roots every cache
 * path, so CheckTileLocalPath has to run before requests for the registry-configured folder to
 * apply. IsFinished and its RequestFinished event mark the end of a request, including one whose
 * download failed.
 */
using ESRI.ArcGIS.Client.Geometry;

using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Drawing.Imaging;
using System.Diagnostics;
using Resx = DaldaRen.Tools.Properties.Resources;

namespace DaldaRen.Tools
{
    /// <summary>
    /// Chooses which cache folders and which remote layers a GoogleTileRequest uses: Satellite
    /// needs one layer, while Hybird and Road each need a base layer and an overlay layer.
    /// </summary>
    public enum MapStyle : int
    {
        Satellite = 0,
        Hybird = 1,
        Road = 2,
    }

    /// <summary>
    /// One instance serves one tile: every field is fixed in the constructor and nothing restarts a
    /// request, so a new tile or a retry needs a new instance. Dispose releases up to two
    /// WebDownload objects.
    /// </summary>
    public class GoogleTileRequest : IDisposable
    {
        /// <summary>
        /// Gives TileLocalPath a relative default, so tile paths resolve against the process's
        /// current directory until CheckTileLocalPath replaces it.
        /// </summary>
        static GoogleTileRequest()
        {
            TileLocalPath = "mapdata";
        }

        /// <summary>
        /// Reads the cache root from the LocalMapPath value under the application's key in
        /// HKEY_LOCAL_MACHINE. When that value is absent, it falls back to a mapdata folder under
        /// the application base directory and tries to store that path so later runs read it back.
        /// </summary>
        public static void CheckTileLocalPath()
        {
            string sKeyValue = null;
            // OpenSubKey opens the key read-only and returns null when the key does not exist,
            // which the null checks below rely on.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VELNONIA");
            if (regKey != null)
            {
                sKeyValue = (string)regKey.GetValue("LocalMapPath");
            }

            // A missing key and a missing value both arrive here, because GetValue also returns
            // null for an absent value name.
            if (sKeyValue == null)
            {
                sKeyValue = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mapdata");
                // The read-only handle is closed before CreateSubKey reopens the key for writing.
                if (regKey != null)
                    regKey.Close();
                // Without administrator rights the default is used but not stored.
                try
                {
                    // CreateSubKey creates the key if needed and opens it writable; the catch
                    // clauses null regKey so the Close below is skipped when access is denied.
                    regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VELNONIA");
                    regKey.SetValue("LocalMapPath", sKeyValue);
                }
                catch (UnauthorizedAccessException) { regKey = null; }
                catch (System.Security.SecurityException) { regKey = null; }
            }
            // Closes whichever handle is still open: the read-only one when the value was found,
            // or the writable one after a successful store.
            if (regKey != null)
                regKey.Close();

            // Assigned even when storing failed, so the current process uses the fallback folder
            // either way.
            TileLocalPath = sKeyValue;
        }

        /// <summary>
        /// Shared by every request. If it changes while downloads are running, the layer handlers
        /// rebuild their layer paths from the new folder, while each request's _localFileName keeps
        /// the old one.
        /// </summary>
        public static string TileLocalPath
        {
            get;
            set;
        }

        #region download info

        /// <summary>
        /// Base-layer download, or the only download for Satellite; it stays null when that layer
        /// was already cached, and FinishWhenLayersComplete counts null as complete.
        /// </summary>
        private WebDownload _downloader;
        /// <summary>
        /// Overlay-layer download for Hybird and Road; it stays null for Satellite and whenever the
        /// overlay is already cached.
        /// </summary>
        private WebDownload _downloaderPOI;
        /// <summary>
        /// Receives the finished tile image. Every invocation in this class is posted through
        /// _dispatcher, never made directly on a download thread.
        /// </summary>
        private Action<ImageSource> _onCompleteAction;
        /// <summary>
        /// Cache path of the tile handed to the callback; for Hybird and Road this is the merged
        /// result, not either layer.
        /// </summary>
        private string _localFileName;
        /// <summary>
        /// Dispatcher whose thread creates every BitmapImage and runs the callback, because WPF
        /// objects belong to the thread that creates them.
        /// </summary>
        private Dispatcher _dispatcher;
        /// <summary>
        /// Replacing the callback after construction also affects deliveries already posted but not
        /// yet run, since the posted lambdas read this field when they execute.
        /// </summary>
        public Action<ImageSource> OnCompleteAction
        {
            get { return _onCompleteAction; }
            set { _onCompleteAction = value; }
        }
        #endregion


        /// <summary>
        /// Column, row and level are set only in the constructor; the layer handlers read them
        /// through the properties to rebuild the layer file names.
        /// </summary>
        private int _col;
        public int Col { get { return _col; } }


        private int _row;
        public int Row { get { return _row; } }

        private int _level;
        public int Level { get { return _level; } }
        /// <summary>
        /// Decides the cache folder letters and which completion handlers get wired up.
        /// </summary>
        private MapStyle _mapStyle;

        /// <summary>
        /// The request starts immediately in the constructor: either a cache hit posted to the
        /// dispatcher, a merge of cached layers, or one or two background downloads. The caller
        /// should subscribe to RequestFinished right after construction; on a cache hit or a merge
        /// it has already fired.
        /// </summary>
        public GoogleTileRequest(Action<ImageSource> onCompleteAction, MapStyle mapStyle, int col, int row, int level, Dispatcher dispatcher)
        {
            this._col = col;
            this._row = row;
            this._level = level;
            this._onCompleteAction = onCompleteAction;
            this._mapStyle = mapStyle;
            this._dispatcher = dispatcher;

            // The format writes the level unpadded, then row and column zero-padded to six digits:
            // level 12, row 1234 and col 56 give 12\001234_000056.jpeg under the style's folder.
            switch (this._mapStyle)
            {
                case MapStyle.Satellite:
                    {
                        _localFileName = Path.Combine(TileLocalPath, string.Format("s\\{0:D}\\{1:D6}_{2:D6}.jpeg", level, row, col));
                        break;
                    }
                // Hybird and Road keep their merged tiles in h and r, apart from the folders that
                // hold their layers.
                case MapStyle.Hybird:
                    {
                        _localFileName = Path.Combine(TileLocalPath, string.Format("h\\{0:D}\\{1:D6}_{2:D6}.jpeg", level, row, col));
                        break;
                    }
                case MapStyle.Road:
                    {
                        _localFileName = Path.Combine(TileLocalPath, string.Format("r\\{0:D}\\{1:D6}_{2:D6}.jpeg", level, row, col));
                        break;
                    }
            }

            // A cached final tile skips all downloads. IsFinished is set before the posted
            // callback runs, so RequestFinished fires inside the constructor ahead of image
            // delivery.
            if (File.Exists(_localFileName))
            {
                this._dispatcher.BeginInvoke(new Action(() =>
                {
                    BitmapImage targetImage = new BitmapImage(new Uri(_localFileName));
                    _onCompleteAction(targetImage);
                }));

                IsFinished = true;
            }
            else
            {
                switch (this._mapStyle)
                {
                    case MapStyle.Satellite:
                        {
                            // The format arguments are col, row, level, so {0} fills TileCol, {1}
                            // TileRow and {2} TileMatrix.
                            string sURL = string.Format("http://t0.tianditu.com/img_w/esri/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_KEY&LAYER=img&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}",
    col, row, level);
                            _downloader = new WebDownload(sURL);
                            _downloader.DownloadType = DownloadType.Unspecified;
                            // Each download gets its own temporary file; GetTempFileName already
                            // creates it empty, and the completion handler either moves it into
                            // the cache or deletes it.
                            _downloader.SavedFilePath = Path.GetTempFileName();
                            // The handler is attached before the download starts, so a completion
                            // that arrives quickly still reaches it.
                            _downloader.CompleteCallback += DownloadComplete;
                            _downloader.BackgroundDownloadFile();
                            break;
                        }
                    case MapStyle.Hybird:
                        {
                            // The Hybird base layer shares the s folder with Satellite tiles, so a
                            // base image cached by either style satisfies the other.
                            string baseImageFileName = Path.Combine(TileLocalPath, string.Format("s\\{0:D}\\{1:D6}_{2:D6}.jpeg", level, row, col));
                            string poiImageFileName = Path.Combine(TileLocalPath, string.Format("p\\{0:D}\\{1:D6}_{2:D6}.jpeg", level, row, col));
                            // If both layer files already exist but the merged "h" file does not,
                            // neither download starts and the layers are merged here.
                            if (!File.Exists(baseImageFileName))
                            {
                                string sURLBase = string.Format("http://t0.tianditu.com/img_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_KEY&LAYER=img&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}",
                                                            col, row, level);
                                _downloader = new WebDownload(sURLBase);
                                _downloader.DownloadType = DownloadType.Unspecified;
                                _downloader.SavedFilePath = Path.GetTempFileName();
                                // Each layer has its own handler; whichever finishes second finds
                                // the other layer on disk and performs the merge.
                                _downloader.CompleteCallback += HybirdPOIBaseImage_DownloadComplete;
                                _downloader.BackgroundDownloadFile();
                            }

                            if (!File.Exists(poiImageFileName))
                            {
                                string sURLPOI = string.Format("http://t0.tianditu.com/cia_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_KEY&LAYER=cia&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}",
                                                                col, row, level);
                                _downloaderPOI = new WebDownload(sURLPOI);
                                _downloaderPOI.DownloadType = DownloadType.Unspecified;
                                _downloaderPOI.SavedFilePath = Path.GetTempFileName();
                                _downloaderPOI.CompleteCallback += HybirdPOIImage_DownloadComplete;
                                _downloaderPOI.BackgroundDownloadFile();
                            }

                            // Both fields start null on a new instance, so both still being null
                            // means neither layer needed downloading.
                            if (_downloader == null && _downloaderPOI == null)
                                MergeCachedLayers(baseImageFileName, poiImageFileName);
                            break;
                        }
                    case MapStyle.Road:
                        {
                            // Road keeps its base layer in v and its overlay in c.
                            string baseImageFileName = Path.Combine(TileLocalPath, string.Format("v\\{0:D}\\{1:D6}_{2:D6}.jpeg", level, row, col));
                            string poiImageFileName = Path.Combine(TileLocalPath, string.Format("c\\{0:D}\\{1:D6}_{2:D6}.jpeg", level, row, col));
                            if (!File.Exists(baseImageFileName))
                            {
                                string sURLBase = string.Format("http://t0.tianditu.com/vec_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_KEY&LAYER=vec&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}",
                                                                col, row, level);
                                _downloader = new WebDownload(sURLBase);
                                _downloader.DownloadType = DownloadType.Unspecified;
                                _downloader.SavedFilePath = Path.GetTempFileName();
                                _downloader.CompleteCallback += RoadPOIBaseImage_DownloadComplete;
                                _downloader.BackgroundDownloadFile();
                            }

                            if (!File.Exists(poiImageFileName))
                            {
                                string sURLPOI = string.Format("http://t0.tianditu.com/cva_w/wmts?SERVICE=WMTS&request=GetTile&version=1.0.0&tk=YOUR_TIANDITU_KEY&LAYER=cva&tileMatrixSet=w&style=default&format=tiles&TileMatrix={2}&TileRow={1}&TileCol={0}",
                                                                col, row, level);
                                _downloaderPOI = new WebDownload(sURLPOI);
                                _downloaderPOI.DownloadType = DownloadType.Unspecified;
                                _downloaderPOI.SavedFilePath = Path.GetTempFileName();
                                _downloaderPOI.CompleteCallback += RoadPOIImage_DownloadComplete;
                                _downloaderPOI.BackgroundDownloadFile();
                            }

                            if (_downloader == null && _downloaderPOI == null)
                                MergeCachedLayers(baseImageFileName, poiImageFileName);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Backing flag for IsFinished; the cache-hit, merge and completion paths each set it true
        /// once per request.
        /// </summary>
        private bool _bIsFinished = false;
        public bool IsFinished
        {
            get
            {
                return _bIsFinished;
            }
            private set
            {
                _bIsFinished = value;
                // Setting false raises nothing. The event is raised on whichever thread sets the
                // property, which for downloads is the thread WebDownload calls back on, not
                // necessarily the dispatcher's.
                if (_bIsFinished)
                {
                    if (RequestFinished != null)
                        RequestFinished(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Raised with empty EventArgs. IsFinished stays true afterwards, so a subscriber that
        /// arrives late can still detect completion by reading it.
        /// </summary>
        public event EventHandler RequestFinished;

        /// <summary>
        /// Satellite completion handler: moves the downloaded temp file into the cache, posts image
        /// creation and the callback to the dispatcher, and then finishes the request.
        /// </summary>
        private void DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                // If Verify or any later file step throws, the catch only traces the message and
                // no callback is posted, yet the request still finishes below.
                downloadInfo.Verify();

                // When another request has already cached the same tile, the move is skipped and
                // the temp file is deleted in finally; File.Move throws if the target already
                // exists.
                if (!File.Exists(this._localFileName))
                {
                    // CreateDirectory also creates missing parent folders, so the first tile of a
                    // new level builds the whole style\level path.
                    if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));

                    File.Move(downloadInfo.SavedFilePath, _localFileName);
                }

                this._dispatcher.BeginInvoke(new Action(() =>
                {
                    // Decoding errors surface on the dispatcher thread and are written only to
                    // debug output, so the callback is not invoked for them.
                    try
                    {
                        BitmapImage targetImage = new BitmapImage(new Uri(_localFileName));
                        _onCompleteAction(targetImage);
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
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                // After a successful move the temp path no longer exists and nothing is deleted;
                // after a failure or a skipped move the leftover temp file is removed.
                if (File.Exists(downloadInfo.SavedFilePath))
                    File.Delete(downloadInfo.SavedFilePath);

                // _downloader is the same object as downloadInfo here, since a Satellite request
                // starts only that one download.
                _downloader.IsComplete = true;
            }

            // Reached after success and failure alike, so RequestFinished does not mean an image
            // was delivered.
            IsFinished = true;
        }

        /// <summary>
        /// Hybird base-layer handler: caches the base image in s and, if the overlay is already in
        /// p, merges both into the h tile and delivers it. Otherwise it only caches its layer and
        /// leaves delivery to the overlay handler.
        /// </summary>
        private void HybirdPOIBaseImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                // Paths are rebuilt from the current TileLocalPath and the stored coordinates, and
                // they have to match the ones the constructor checked.
                string baseImageFileName = Path.Combine(TileLocalPath, string.Format("s\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));
                string poiImageFileName = Path.Combine(TileLocalPath, string.Format("p\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));
                if (!File.Exists(baseImageFileName))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(baseImageFileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(baseImageFileName));
                    File.Move(downloadInfo.SavedFilePath, baseImageFileName);
                }

                // If the overlay is not cached yet, nothing is delivered here; the overlay handler
                // will find this base image when it finishes and merge then.
                if (File.Exists(poiImageFileName))
                {
                    // The merge is skipped when a merged tile already exists, for example one
                    // written by another request for the same tile.
                    if (!File.Exists(this._localFileName))
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
                            Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));
                        MergePOIImage(baseImageFileName, poiImageFileName, _localFileName);
                    }

                    this._dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            BitmapImage targetImage = new BitmapImage(new Uri(_localFileName));
                            _onCompleteAction(targetImage);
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
                // IsComplete is set before FinishWhenLayersComplete runs, so this layer counts as
                // done even when its download failed.
                downloadInfo.IsComplete = true;
                if (File.Exists(downloadInfo.SavedFilePath))
                    File.Delete(downloadInfo.SavedFilePath);
            }
            // Finishes the request only once the other layer's download, if one was started, has
            // also completed.
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Overlay counterpart of the Hybird base handler: caches the overlay in p, then merges and
        /// delivers once the base image exists in s.
        /// </summary>
        private void HybirdPOIImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                string baseImageFileName = Path.Combine(TileLocalPath, string.Format("s\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));
                string poiImageFileName = Path.Combine(TileLocalPath, string.Format("p\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));
                if (!File.Exists(poiImageFileName))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(poiImageFileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(poiImageFileName));
                    File.Move(downloadInfo.SavedFilePath, poiImageFileName);
                }

                // If the base download failed, no base file exists, so a successful overlay leaves
                // the tile unmerged and undelivered, although the request still finishes.
                if (File.Exists(baseImageFileName))
                {
                    if (!File.Exists(this._localFileName))
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
                            Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));
                        MergePOIImage(baseImageFileName, poiImageFileName, _localFileName);
                    }

                    this._dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            BitmapImage targetImage = new BitmapImage(new Uri(_localFileName));
                            _onCompleteAction(targetImage);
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
                if (File.Exists(downloadInfo.SavedFilePath))
                    File.Delete(downloadInfo.SavedFilePath);
            }
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Road base handler, with the same flow as the Hybird one but using the v base, the c
        /// overlay and the r merged tile.
        /// </summary>
        private void RoadPOIBaseImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                string baseImageFileName = Path.Combine(TileLocalPath, string.Format("v\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));
                string poiImageFileName = Path.Combine(TileLocalPath, string.Format("c\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));

                if (!File.Exists(baseImageFileName))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(baseImageFileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(baseImageFileName));

                    File.Move(downloadInfo.SavedFilePath, baseImageFileName);
                }

                // Delivery waits for the c overlay; without it, only the v layer is cached here.
                if (File.Exists(poiImageFileName))
                {
                    if (!File.Exists(this._localFileName))
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
                            Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));
                        MergePOIImage(baseImageFileName, poiImageFileName, _localFileName);
                    }

                    this._dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            BitmapImage targetImage = new BitmapImage(new Uri(_localFileName));
                            _onCompleteAction(targetImage);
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
                if (File.Exists(downloadInfo.SavedFilePath))
                    File.Delete(downloadInfo.SavedFilePath);
            }
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Road overlay handler: caches the c layer, then merges with the v base into the r tile
        /// once both are on disk.
        /// </summary>
        private void RoadPOIImage_DownloadComplete(WebDownload downloadInfo)
        {
            try
            {
                downloadInfo.Verify();

                string baseImageFileName = Path.Combine(TileLocalPath, string.Format("v\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));
                string poiImageFileName = Path.Combine(TileLocalPath, string.Format("c\\{0:D}\\{1:D6}_{2:D6}.jpeg", Level, Row, Col));

                if (!File.Exists(poiImageFileName))
                {
                    if (!Directory.Exists(Path.GetDirectoryName(poiImageFileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(poiImageFileName));

                    File.Move(downloadInfo.SavedFilePath, poiImageFileName);
                }

                if (File.Exists(baseImageFileName))
                {
                    if (!File.Exists(this._localFileName))
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
                            Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));
                        MergePOIImage(baseImageFileName, poiImageFileName, _localFileName);
                    }

                    this._dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            BitmapImage targetImage = new BitmapImage(new Uri(_localFileName));
                            _onCompleteAction(targetImage);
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
                if (File.Exists(downloadInfo.SavedFilePath))
                    File.Delete(downloadInfo.SavedFilePath);
            }
            FinishWhenLayersComplete();
        }

        /// <summary>
        /// Draws the overlay image over the base image at the origin and writes the result to
        /// destImageFileName; the base shows through wherever the overlay is transparent. The
        /// output has the base image's width and height.
        /// </summary>
        private void MergePOIImage(string baseImageFileName, string poiImageFileName, string destImageFileName)
        {
            // Image.FromFile keeps a source file locked until the image is disposed; the using
            // blocks release both layer files once the result has been saved.
            using (System.Drawing.Image baseImage = System.Drawing.Image.FromFile(baseImageFileName))
            {
                using (System.Drawing.Image poiImage = System.Drawing.Image.FromFile(poiImageFileName))
                {
                    // Graphics.FromImage throws for indexed pixel formats, so such base images are
                    // first redrawn onto a new 32-bit ARGB bitmap.
                    if (GraphicsHelper.IsPixelFormatIndexed(baseImage.PixelFormat))
                    {
                        using (System.Drawing.Image destImage = new System.Drawing.Bitmap(baseImage.Width, baseImage.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                        {
                            // Copy the old image to the new one. We use graphics to retain the highest quality and also to maintain proper transparenices
                            using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(destImage))
                            {
                                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                                gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                                gr.DrawImage(baseImage, 0, 0);
                                gr.DrawImage(poiImage, 0, 0);
                                // Save without a format argument picks its encoder from the
                                // image's own format, not from the .jpeg extension of the path.
                                destImage.Save(destImageFileName);
                            }
                        }
                    }
                    else
                    {
                        // For other formats the overlay is painted straight onto the loaded base
                        // image in memory; the base file on disk stays unchanged because the
                        // result goes to destImageFileName.
                        using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(baseImage))
                        {
                            gr.DrawImage(poiImage, 0, 0);
                        }
                        baseImage.Save(destImageFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Both layers are cached but the merged tile is not: merge them now and deliver it.
        /// </summary>
        private void MergeCachedLayers(string baseImageFileName, string poiImageFileName)
        {
            // The merged file is written here because the constructor already found it missing on
            // disk.
            if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
                Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));
            MergePOIImage(baseImageFileName, poiImageFileName, _localFileName);
            // As on the cache-hit path, decoding runs later on the dispatcher thread, after
            // IsFinished has been set below.
            this._dispatcher.BeginInvoke(new Action(() => _onCompleteAction(new BitmapImage(new Uri(_localFileName)))));
            IsFinished = true;
        }

        /// <summary>
        /// A layered request is finished, successful or not, once every layer download it started
        /// has completed.
        /// </summary>
        private void FinishWhenLayersComplete()
        {
            // The two layer handlers can end on different threads at nearly the same time; the
            // lock makes the check and the set one step, so RequestFinished fires only once.
            // Subscribers to the event run while the lock is held.
            lock (this)
            {
                // A null downloader counts as complete. For example, with the base cached and only
                // the overlay downloading, the overlay's completion alone finishes the request.
                if (!IsFinished && (_downloader == null || _downloader.IsComplete) && (_downloaderPOI == null || _downloaderPOI.IsComplete))
                    IsFinished = true;
            }
        }

        /// <summary>
        /// Disposes both downloaders and nulls the fields, after which FinishWhenLayersComplete
        /// treats every layer as complete.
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
