/*
 * Draws lidar scan results as a heatmap, either as a sector placed on the map or as a vertical
 * range profile. Changes to the scan, display mode, algorithm, range limit, heading offset or raw
 * samples all lead to UpdateGraph, which asks the attached DataLoader to compute data for the
 * scan's time span. The loader's events drive the rest: downloading suspends those requests and
 * later resumes them, the calculated-data begin and end events clear and then re-enable the
 * heatmap source, and each CaculatedDataLoaded turns one beam of values into a column of points.
 * Changes to the heatmap source are queued on the dispatcher.
 */
using System;
using System.Linq;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using DaldaRen.Tools;
using System.Windows;
using DaldaRen.Controls.WPF;
using System.Windows.Controls;
using System.Windows.Threading;
using ESRI.ArcGIS.Client.Projection;
using ESRI.ArcGIS.Client.Geometry;

namespace DaldaRen.ElteTor
{
    public class SectorDataGraph : Heatmap
    {
        public static readonly DependencyProperty ScanInfoProperty = DependencyProperty.Register(
             "ScanInfo",
             typeof(Scan),
             typeof(SectorDataGraph),
             new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnScanInfoPropertyChanged)));

        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register(
            "DisplayMode",
            typeof(SectorDataGraphDisplayMode),
            typeof(SectorDataGraph),
            new FrameworkPropertyMetadata(SectorDataGraphDisplayMode.Horizontal, new PropertyChangedCallback(OnDisplayModePropertyChanged)));

        public static readonly DependencyProperty AlgrithmProperty = DependencyProperty.Register(
            "Algrithm",
            typeof(Algrithm),
            typeof(SectorDataGraph),
            new FrameworkPropertyMetadata(Algrithm.Temperature, new PropertyChangedCallback(OnAlgrithmPropertyChanged)));

        public static readonly DependencyProperty RangeLimitationProperty = DependencyProperty.Register(
            "RangeLimitation",
            typeof(double),
            typeof(SectorDataGraph),
            new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnRangeLimitationPropertyChanged)));

        public static readonly DependencyProperty EnableRangeLimitProperty = DependencyProperty.Register(
            "EnableRangeLimit",
            typeof(bool),
            typeof(SectorDataGraph),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(EnableRangeLimitPropertyChanged)));

        public static readonly DependencyProperty HeadingAdjustProperty = DependencyProperty.Register(
            "HeadingAdjust",
            typeof(float),
            typeof(SectorDataGraph),
            new PropertyMetadata(0f, new PropertyChangedCallback(OnHeadingAdjustPropertyChanged)));

        public static readonly DependencyProperty RawDatasProperty = DependencyProperty.Register(
            "RawDatas",
            typeof(ObservableDataSource<LidarRawData>),
            typeof(SectorDataGraph),
            new FrameworkPropertyMetadata(null, OnRawDatasPropertyChanged));

        /// <summary>
        /// Raised from OnScanInfoChanged with the new Scan, null included; setting ScanInfo does
        /// not itself reload the graph.
        /// </summary>
        public event EventHandler<ScanInfoChangedEventArgs> ScanInfoChanged;

        float _headingAdjust = 0;
        PMTracer.DataLoader _dataLoader;
        /// <summary>
        /// _suspendUpdate blocks UpdateGraph while the loader downloads; _needUpdate records that a
        /// request came in meanwhile, so ResumeUpdate can replay it once.
        /// </summary>
        bool _suspendUpdate = false;
        bool _needUpdate = false;
        WebMercator _prj = new WebMercator();

        double _rangeLimitation;
        bool _isRangeLimit;
        Scan _scan;
        Algrithm _algrithm;
        Point _centerPoint;
        /// <summary>
        /// Default values raise no change callback, so this field is initialised to match the
        /// DisplayMode default.
        /// </summary>
        SectorDataGraphDisplayMode _displayMode = SectorDataGraphDisplayMode.Horizontal;

        public SectorDataGraph()
        {
            // Assigning here raises OnRawDatasChanged, which subscribes to the new source's
            // DataChanged; its UpdateGraph call does nothing yet because no scan or loader is set.
            RawDatas = new ObservableDataSource<LidarRawData>();
        }

        public Scan ScanInfo
        {
            get { return (Scan)GetValue(ScanInfoProperty); }
            set { SetValue(ScanInfoProperty, value); }
        }

        private static void OnScanInfoPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SectorDataGraph).OnScanInfoChanged(args.NewValue as Scan);
        }

        private void OnScanInfoChanged(Scan scan)
        {
            _scan = scan;
            if (_scan != null)
            {
                // Requires the scan to carry a Location; the centre is kept in Web Mercator
                // coordinates.
                MapPoint centerMerPoint = _prj.FromGeographic(new MapPoint(_scan.Location.Longitude, _scan.Location.Latitude)) as MapPoint;
                _centerPoint = new Point(centerMerPoint.X, centerMerPoint.Y);
            }

            NotifyScanInfoChanged(_scan);
        }

        public SectorDataGraphDisplayMode DisplayMode
        {
            get { return (SectorDataGraphDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        private static void OnDisplayModePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SectorDataGraph).OnDisplayModeChanged((SectorDataGraphDisplayMode)args.NewValue);
        }

        /// <summary>
        /// Like the algorithm, range and heading handlers below, this caches the new value in a
        /// field read by OnCaculatedDataLoaded and then requests a reload.
        /// </summary>
        private void OnDisplayModeChanged(SectorDataGraphDisplayMode newMode)
        {
            _displayMode = newMode;
            UpdateGraph();
        }

        public Algrithm Algrithm
        {
            get { return (Algrithm)GetValue(AlgrithmProperty); }
            set { SetValue(AlgrithmProperty, value); }
        }

        private static void OnAlgrithmPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SectorDataGraph).OnAlgrithmChanged((Algrithm)args.NewValue);
        }

        private void OnAlgrithmChanged(Algrithm algrithm)
        {
            _algrithm = algrithm;
            UpdateGraph();
        }

        public double RangeLimitation
        {
            get { return (double)GetValue(RangeLimitationProperty); }
            set { SetValue(RangeLimitationProperty, value); }
        }

        private static void OnRangeLimitationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SectorDataGraph).OnRangeLimitationChanged((double)args.NewValue);
        }

        private void OnRangeLimitationChanged(double rangeLimitation)
        {
            _rangeLimitation = rangeLimitation;
            UpdateGraph();
        }

        public bool EnableRangeLimit
        {
            get { return (bool)GetValue(EnableRangeLimitProperty); }
            set { SetValue(EnableRangeLimitProperty, value); }
        }

        public static void EnableRangeLimitPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SectorDataGraph).OnEnableRangeLimitChanged((bool)args.NewValue);
        }

        private void OnEnableRangeLimitChanged(bool enableRangeLimit)
        {
            _isRangeLimit = enableRangeLimit;
            UpdateGraph();
        }

        public float HeadingAdjust
        {
            get { return (float)GetValue(HeadingAdjustProperty); }
            set { SetValue(HeadingAdjustProperty, value); }
        }

        private static void OnHeadingAdjustPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SectorDataGraph).OnHeadingAdjustChanged((float)args.NewValue);
        }

        private void OnHeadingAdjustChanged(float newValue)
        {
            _headingAdjust = newValue;
            UpdateGraph();
        }

        public ObservableDataSource<LidarRawData> RawDatas
        {
            get { return (ObservableDataSource<LidarRawData>)GetValue(RawDatasProperty); }
            set { SetValue(RawDatasProperty, value); }
        }

        private static void OnRawDatasPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SectorDataGraph).OnRawDatasChanged(args.OldValue as ObservableDataSource<LidarRawData>, args.NewValue as ObservableDataSource<LidarRawData>);
        }

        /// <summary>
        /// Moves the DataChanged subscription to the new source and reloads the scan; a change of
        /// the samples reloads it too, on the dispatcher, since DataChanged may come off the UI
        /// thread.
        /// </summary>
        private void OnRawDatasChanged(ObservableDataSource<LidarRawData> oldData, ObservableDataSource<LidarRawData> newData)
        {
            // Unsubscribing from the old source keeps a replaced source from still triggering
            // reloads of this graph.
            if (oldData != null)
                oldData.DataChanged -= RawDatas_DataChanged;
            if (newData != null)
                newData.DataChanged += RawDatas_DataChanged;
            UpdateGraph();
        }

        private void RawDatas_DataChanged(object sender, EventArgs e)
        {
            // The reload is queued because UpdateGraph reads the Algrithm dependency property,
            // which needs the UI thread.
            Dispatcher.BeginInvoke(new Action(UpdateGraph));
        }

        public PMTracer.DataLoader DataLoader
        {
            get { return _dataLoader; }
            set
            {
                // Assigning the same loader again is ignored, so its handlers are never attached
                // twice.
                if (_dataLoader != value)
                {
                    PMTracer.DataLoader oldLoader = _dataLoader;
                    _dataLoader = value;
                    OnDataLoaderChanged(oldLoader, _dataLoader);
                }
            }
        }

        /// <summary>
        /// Moves all five loader event handlers from the old loader to the new one; either may be
        /// null.
        /// </summary>
        protected virtual void OnDataLoaderChanged(PMTracer.DataLoader oldLoader, PMTracer.DataLoader newLoader)
        {
            if (oldLoader != null)
            {
                oldLoader.DownloadingDataBegin -= OnLoadDataBegin;
                oldLoader.DownloadingDataEnd -= OnLoadDataEnd;
                oldLoader.LoadingCaculatedDataBegin -= OnLoadingCaculatedDataBegin;
                oldLoader.LoadingCaculatedDataEnd -= OnLoadingCaculatedDataEnd;
                oldLoader.CaculatedDataLoaded -= OnCaculatedDataLoaded;
            }

            if (newLoader != null)
            {
                newLoader.DownloadingDataBegin += OnLoadDataBegin;
                newLoader.DownloadingDataEnd += OnLoadDataEnd;
                newLoader.LoadingCaculatedDataBegin += OnLoadingCaculatedDataBegin;
                newLoader.LoadingCaculatedDataEnd += OnLoadingCaculatedDataEnd;
                newLoader.CaculatedDataLoaded += OnCaculatedDataLoaded;
            }
        }

        public void SuspendUpdate()
        {
            _suspendUpdate = true;
        }

        /// <summary>
        /// A load is requested only when both a scan and a loader exist, for the scan's StartAt to
        /// EndAt range and the algorithm in the Algrithm dependency property.
        /// </summary>
        public void UpdateGraph()
        {
            if (_suspendUpdate)
                _needUpdate = true;
            else
            {
                _needUpdate = false;
                if (_scan != null && _dataLoader != null)
                    _dataLoader.LoadCaculatedDataAsync(Algrithm, new PMTracer.DateTimeRange()
                    {
                        Min = _scan.StartAt,
                        Max = _scan.EndAt
                    });
            }
        }

        /// <summary>
        /// Clears the suspension and replays at most one pending UpdateGraph.
        /// </summary>
        public void ResumeUpdate()
        {
            _suspendUpdate = false;
            if (_needUpdate)
                UpdateGraph();
        }

        private void OnLoadDataBegin(object sender, EventArgs e)
        {
            // Only sets a flag, so it does not need the dispatcher.
            SuspendUpdate();
        }

        private void OnLoadDataEnd(object sender, EventArgs e)
        {
            // Invoke blocks the raising thread until ResumeUpdate, and any load request it makes,
            // has run on the UI thread.
            Dispatcher.Invoke(new Action(() =>
            {
                ResumeUpdate();
            }));
        }

        private void OnLoadingCaculatedDataBegin(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Queuing the clear and suspend on the dispatcher puts them ahead of the columns
                // that OnCaculatedDataLoaded queues later.
                DataSource.Clear();
                DataSource.SuspendUpdate();
            }));
        }

        /// <summary>
        /// Heading of the first beam of the current load in Vertical mode; NaN means none yet.
        /// </summary>
        float _firstDataHeading = float.NaN;
        private void OnLoadingCaculatedDataEnd(object sender, EventArgs e)
        {
            // Reset so the next load picks its own reference heading.
            _firstDataHeading = float.NaN;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                DataSource.ResumeUpdate();
            }));
        }

        private void OnCaculatedDataLoaded(object sender, PMTracer.NotifyCaculatedDataEventArgs e)
        {
            // Without a scan there is no location to place the beam, so the sample is dropped.
            if (_scan == null) return;

            float horizontalResolution = e.Resolution;
            double[] raws = e.Data.ToFloatArray().ToDoubleArray();
            Point[] points = null;
            float heading = e.Heading + _headingAdjust;

            // Example: 1000 values at resolution 30 reach 30000; a limit of 6000 keeps (int)(6000
            // / 30) = 200 points, and a limit above 30000 keeps all 1000.
            if (_isRangeLimit)
                points = new Point[_rangeLimitation > raws.Length * horizontalResolution ? raws.Length : (int)(_rangeLimitation / horizontalResolution)];
            else
                points = new Point[raws.Length];

            if (_displayMode == SectorDataGraphDisplayMode.Vertical)
            {

                if (float.IsNaN(_firstDataHeading))
                    _firstDataHeading = heading;

                float pitch = e.Pitch;

                // Beams pointing more than 90 and less than 270 degrees away from the first beam
                // are mirrored: with first heading 10, heading 190 and pitch 30, pitch becomes 150
                // and the beam is drawn on the negative x side of the profile.
                if (Math.Abs(heading - _firstDataHeading) > 90 && Math.Abs(heading - _firstDataHeading) < 270 && pitch < 90)
                    pitch = 180 - pitch;

                for (int i = 0; i < points.Length; i++)
                {
                    // Point i lies at slant distance (i + 1) * resolution, so the first point is
                    // one resolution step from the origin, not at it.
                    double r = (i + 1) * horizontalResolution;
                    points[i] = new Point(r * Math.Cos(pitch * Math.PI / 180), r * Math.Sin(pitch * Math.PI / 180));
                }
            }
            else
            {
                // Turns the compass heading (clockwise from north) into a math angle
                // (counter-clockwise from east): heading 0 gives 450 degrees, pointing north, and
                // heading 90 gives 360, pointing east.
                double headingArc = (360 - (double)heading + 90) * Math.PI / 180;
                // The scan location is converted with GPSToMars.ToMars before the beam offsets are
                // added.
                GeoLocation location = GPSToMars.ToMars(_scan.Location);

                for (int i = 0; i < points.Length; i++)
                {
                    // Ground distance is the slant distance times cos(pitch).
                    double r = (i + 1) * horizontalResolution * Math.Cos(e.Pitch * Math.PI / 180);
                    // Meter offsets become degrees through GeoHelper factors, the longitude one
                    // depending on latitude, and the point is then projected to Web Mercator to
                    // match the map.
                    MapPoint p = new MapPoint(location.Longitude + r * Math.Cos(headingArc) * GeoHelper.GetOneMeterPerAngleByLatitude(location.Latitude),
                        location.Latitude + r * Math.Sin(headingArc) * GeoHelper.AnglePerMeter);

                    MapPoint mp = (MapPoint)_prj.FromGeographic(p);
                    points[i] = new Point(mp.X, mp.Y);
                }
            }

            // Takes only as many values as points, so a range limit also trims the data. The
            // column is added on the dispatcher, after the Clear and SuspendUpdate queued there by
            // OnLoadingCaculatedDataBegin.
            double[] values = raws.Take(points.Length).ToArray();
            Dispatcher.BeginInvoke(new Action(() => DataSource.AddColumn(points, values)));
        }

        /// <summary>
        /// The value of the heatmap point nearest the map location, in the shown columns; null
        /// while there is no data.
        /// </summary>
        public double? GetDataByLocation(double longitude, double latitude)
        {
            // Projected to Web Mercator to compare with Grid points as placed in Horizontal mode.
            MapPoint location = (MapPoint)_prj.FromGeographic(new MapPoint(longitude, latitude));
            double? value = null;
            double nearest = double.MaxValue;
            // If Width or Height is zero the loops do not run and null is returned.
            for (int i = 0; i < DataSource.Width; i++)
            {
                for (int j = 0; j < DataSource.Height; j++)
                {
                    Point p = DataSource.Grid[i, j];
                    // Squared distances are enough to find the minimum; on ties the first point
                    // scanned wins.
                    double distance = (p.X - location.X) * (p.X - location.X) + (p.Y - location.Y) * (p.Y - location.Y);
                    if (distance < nearest)
                    {
                        nearest = distance;
                        value = DataSource.Data[i, j];
                    }
                }
            }
            return value;
        }

        private void NotifyScanInfoChanged(Scan info)
        {
            if (ScanInfoChanged != null)
            {
                ScanInfoChanged(this, new ScanInfoChangedEventArgs
                {
                    ScanInfo = info
                });
            }
        }

    }

    /// <summary>
    /// Event data for ScanInfoChanged; ScanInfo is null when the scan was cleared.
    /// </summary>
    public class ScanInfoChangedEventArgs : EventArgs
    {
        public Scan ScanInfo { get; set; }
    }
}
