/*
 * ArcGIS tiled layer in Web Mercator (WKID 102100) whose tiles come from TileRequest objects, not
 * URLs. The dependency properties MapStyle and MapSource select what to fetch. Their change
 * callbacks copy the new value into private fields and refresh the layer. GetTileSource passes
 * those fields, with the tile column, row and level, to a new TileRequest. Initialize defines the
 * extent and a 19-level grid of 256-pixel tiles, and seeds the private fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Projection;
using ESRI.ArcGIS.Client.TiledLayer;

namespace DaldaRen.Tools
{
    public class MapTileLayer : TiledMapServiceLayer
    {
        /// <summary>
        /// FullExtent and the tile origin both use this value, so the grid spans minus to plus
        /// cornerCoordinate meters on both axes.
        /// </summary>
        private const double cornerCoordinate = 20037508.3427892;

        public MapStyle MapStyle
        {
            get { return (MapStyle)GetValue(MapStyleProperty); }
            set { SetValue(MapStyleProperty, value); }
        }

        public static readonly DependencyProperty MapStyleProperty =
            DependencyProperty.Register("MapStyle", typeof(MapStyle), typeof(MapTileLayer), new FrameworkPropertyMetadata(MapStyle.Hybird, OnMapStylePropertyChanged));


        private static void OnMapStylePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            MapTileLayer layer = (MapTileLayer)sender;
            // Held in a plain field that GetTileSource reads; Refresh then re-requests tiles with
            // the new style.
            layer._layerType = (MapStyle)args.NewValue;
            layer.Refresh();
        }

        public MapSource MapSource
        {
            get { return (MapSource)GetValue(MapSourceProperty); }
            set { SetValue(MapSourceProperty, value); }
        }

        public static readonly DependencyProperty MapSourceProperty =
            DependencyProperty.Register("MapSource", typeof(MapSource), typeof(MapTileLayer), new FrameworkPropertyMetadata(MapSource.Tianditu, OnMapSourcePropertyChanged));


        private static void OnMapSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            MapTileLayer layer = (MapTileLayer)sender;
            layer._layerSource = (MapSource)args.NewValue;
            layer.Refresh();
        }

        /// <summary>
        /// These mirror MapStyle and MapSource and change only in the property callbacks and in
        /// Initialize.
        /// </summary>
        private MapStyle _layerType;
        private MapSource _layerSource;
 
        /// <summary>
        /// Public Void Initialize() Override
        /// Sets the properties of the tile service, eg. Full Extent, Spatial Reference,
        /// Resolution of Each Zoom Level, and TileInfo. This Method override the "Virtual Initialize" Method
        /// which is called when a layer is added or re-added in the map.
        /// </summary>
        public override void Initialize()
        {
            // Change callbacks never fire for default values, so without this copy the fields
            // would hold their enum's zero value instead of Hybird and Tianditu until a property
            // was set.
            _layerType = MapStyle;
            _layerSource = MapSource;

            FullExtent = new Envelope(-cornerCoordinate, -cornerCoordinate, cornerCoordinate, cornerCoordinate) { SpatialReference = new SpatialReference(102100) };
            this.SpatialReference = new SpatialReference(102100);

            // Defines the Resolution of each zoom level from Level 0 to Level 18.
            double resolution = 156543.03392804062;
            TileInfo = 
                new TileInfo
                {
                    Height = 256,
                    Width = 256,
                    Origin = new MapPoint(-cornerCoordinate, cornerCoordinate) { SpatialReference = new SpatialReference(102100) },
                    Lods = new Lod[19]
                };
            
            // Level 0 resolution is 2 × cornerCoordinate / 256 ≈ 156543.034 meters per pixel, one
            // tile covering the world; halving per level gives about 78271.517 at level 1 and
            // 0.597 at level 18.
            for (int i = 0; i < this.TileInfo.Lods.Length; i++)
            {
                this.TileInfo.Lods[i] = new Lod() { Resolution = resolution };
                resolution /= 2;
            }
            // Call the Initialize method in the base class to let the map control know that the service is initialized.
            base.Initialize();
        }

        public override string GetTileUrl(int level, int row, int col)
        {
            // No URL is produced; tile images come from the GetTileSource override.
            return null;
        }

        protected override void GetTileSource(int level, int row, int col, Action<ImageSource> onComplete)
        {
            // In a designer nothing is requested and onComplete is not called.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // TileRequest receives the completion callback, the current style and source, column
            // before row, the level and the layer's Dispatcher; the request is not kept by this
            // layer.
            TileRequest request = new TileRequest(onComplete, 
                _layerType, 
                _layerSource, 
                col, row, level,
                this.Dispatcher);
        }

        private void requested_RequestFinished(object sender, EventArgs e)
        {
            TileRequest request = sender as TileRequest;
            request.Dispose();
        }

        private void MapTileLayer_TileLoaded(object sender, TileLoadEventArgs e)
        {
            // Writes column, row and the error message, comma-separated, to Trace; successful
            // loads produce no output.
            if (e.Error != null)
                Trace.WriteLine(string.Format("{0},{1},{2}", e.Column, e.Row, e.Error.Message));
        }
    }
}
