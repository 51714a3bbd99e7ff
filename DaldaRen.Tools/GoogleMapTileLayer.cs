/*
 * Tiled ArcGIS layer on the Web Mercator (102100) grid, with 256-pixel tiles and 19 zoom levels,
 * which hands tile fetching to GoogleTileRequest instead of giving URLs. Initialize builds the
 * extent and level table once. Each tile then comes through GetTileSource, which passes the image
 * callback, the cached style, column, row, level and UI dispatcher to a new GoogleTileRequest.
 * MapStyle is a dependency property whose change handler copies the value into _layerType and
 * calls Refresh, so requests made afterwards use the new style.
 */
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Projection;
using ESRI.ArcGIS.Client.TiledLayer;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace DaldaRen.Tools
{
    public class GoogleMapTileLayer : ESRI.ArcGIS.Client.TiledMapServiceLayer
    {

        #region public properties

        public static readonly DependencyProperty MapStyleProperty =
           DependencyProperty.Register("MapStyle", typeof(MapStyle), typeof(GoogleMapTileLayer),
               new FrameworkPropertyMetadata(MapStyle.Hybird, OnMapStylePropertyChanged)
               {

               });

        public MapStyle MapStyle
        {
            get { return (MapStyle)GetValue(MapStyleProperty); }
            set { SetValue(MapStyleProperty, value); }
        }

        /// <summary>
        /// Copy of MapStyle that is read when tiles are requested; Initialize and the change
        /// handler set it.
        /// </summary>
        private MapStyle _layerType;



        #endregion

        #region .ctor and init
        public GoogleMapTileLayer()
        {
           
        }

        private static void OnMapStylePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((GoogleMapTileLayer)sender)._layerType = (MapStyle)args.NewValue;
            ((GoogleMapTileLayer)sender).Refresh();
        }

        /// <summary>
        /// Half the Web Mercator world width in metres, used for the square full extent and the
        /// top-left tile origin.
        /// </summary>
        const double cornerCoordinate = 20037508.34279;

        public override void Initialize()
        {
            _layerType = MapStyle;

            this.FullExtent = new Envelope(-cornerCoordinate, -cornerCoordinate, cornerCoordinate, cornerCoordinate) { SpatialReference = new SpatialReference(102100) };
            this.SpatialReference = new SpatialReference(102100);  //WebMercator


            TileInfo tileInfo = new TileInfo
            {

                Height = 256,
                Width = 256,


                Origin = new MapPoint(-cornerCoordinate, cornerCoordinate) { SpatialReference = new SpatialReference(102100) },   //for Google xTile and Ytile is row and column


                Lods = new Lod[19]

            };

            this.TileInfo = tileInfo;

            // Metres per pixel at level 0: the world width of 2 × 20037508.34 m over one 256-pixel
            // tile. Halving at each level gives about 0.597 m at level 18.
            double resolution = 156543.03392804062;

            for (int i = 0; i < this.TileInfo.Lods.Length; i++)
            {
                this.TileInfo.Lods[i] = new Lod { Resolution = resolution };
                resolution /= 2;
            }

            base.Initialize();
        }



        #endregion


        #region ESRI.TiledLayer

        public override string GetTileUrl(int level, int row, int col)
        {
            return null;
        }


        protected override void GetTileSource(int level, int row, int col, Action<ImageSource> onComplete)
        {
            // In the designer no request is made and onComplete is never called.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
      
            GoogleTileRequest req = new GoogleTileRequest(onComplete,this._layerType, col,row, level, this.Dispatcher);  
        }


        private void requested_RequestFinished(object sender, EventArgs e)
        {
            GoogleTileRequest req = sender as GoogleTileRequest;

           

           req.Dispose();
        }


        private void GoogleMapTileLayer_TileLoaded(object sender, TileLoadEventArgs e)
        {
            if (e.Error != null)
                Trace.WriteLine(string.Format("{0},{1},{2}", e.Column, e.Row, e.Error.Message));
        }

 



        #endregion
    }
}
