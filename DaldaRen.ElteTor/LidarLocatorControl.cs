/*
 * Draws a lidar marker on an ArcGIS element layer and lets the user aim it with the mouse.
 * Dependency properties carry the lidar's position, link state, running state, heading and scan
 * parameters; their change callbacks switch visual-state groups or rewrite the scan text in
 * template parts. OnApplyTemplate must run before any interaction: it looks up the named parts,
 * wires the mouse handlers and replays every state so a new template matches current values.
 * Right-dragging the location point sets NewHeading and raises NewHeadingRequested on release,
 * while left-dragging the two angle handles writes ScanFrom and ScanTo directly. Both drags start
 * only while the remote link is online and the running state is null or idle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Projection;
using DaldaRen.Tools;
using System.Windows.Media;
using System.Windows.Input;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// 提供一个可以在指示器上进行瞄准并显示状态的套索控件。
    /// </summary>
    [TemplateVisualState(GroupName = "DetectMode", Name = "Fix")]
    [TemplateVisualState(GroupName = "DetectMode", Name = "Scan")]
    [TemplateVisualState(GroupName = "DetectMode", Name = "Sailing")]
    [TemplateVisualState(GroupName = "ActiveStates", Name = "NotActive")]
    [TemplateVisualState(GroupName = "ActiveStates", Name = "Active")]
    [TemplateVisualState(GroupName = "RunningStates", Name = "Idle")]
    [TemplateVisualState(GroupName = "RunningStates", Name = "Working")]
    [TemplateVisualState(GroupName = "Operation", Name = "NoOperation")]
    [TemplateVisualState(GroupName = "Operation", Name = "ChangingHeading")]
    public class LidarLocatorControl : Control
    {
        /// <summary>
        /// Raised when a right-button heading drag ends, carrying the heading the pointer last
        /// pointed at; pressing Escape ends the drag without raising it.
        /// </summary>
        public event EventHandler<NewHeadingRequestedEventArgs> NewHeadingRequested;

        /// <summary>
        /// Template parts looked up by name in OnApplyTemplate; each stays null until a template is
        /// applied.
        /// </summary>
        private UIElement _startAngleHandle;
        private UIElement _endAngleHandle;
        private UIElement _locationPoint;
        private TextBlock _txtScanInfo;
        private RadioButton _rbHalf;
        private RadioButton _rbCompleted;
        private ComboBox _cbxScanMode;
        private TextBox _tbxPitchStart;
        private TextBox _tbxPitchEnd;
        /// <summary>
        /// Drag flags: a button press sets at most one of them, and button release clears it; the
        /// heading flag is also cleared by Escape and by applying a template.
        /// </summary>
        private bool _startAngleHandleDragging = false;
        private bool _endAngleHandleDragging = false;
        private bool _newHeadingDragging = false;
        /// <summary>
        /// One Web Mercator projector, reused on every Location change to turn longitude and
        /// latitude into map coordinates.
        /// </summary>
        private ESRI.ArcGIS.Client.Projection.WebMercator prj = new ESRI.ArcGIS.Client.Projection.WebMercator();

        /// <summary>
        /// Heading chosen during a right-drag, in degrees clockwise from north; it is seeded from
        /// Heading when the drag starts.
        /// </summary>
        public static readonly DependencyProperty NewHeadingProperty = DependencyProperty.Register("NewHeading", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)0));
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(GeoLocation), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata(null, OnLocationPropertyChanged));
        /// <summary>
        /// Defaults to OffLine, so a control with no bound link state shows NotActive and refuses
        /// drags.
        /// </summary>
        public static readonly DependencyProperty RemoterStateProperty = DependencyProperty.Register("RemoterState", typeof(RemoterState), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata(RemoterState.OffLine, OnRemoterStatePropertyChanged));
        /// <summary>
        /// A null running state counts as idle, both for the Idle visual state and for the drag
        /// checks.
        /// </summary>
        public static readonly DependencyProperty RunningStateProperty = DependencyProperty.Register("RunningState", typeof(LUCItemStatu), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata(null, OnRunningStatePropertyChanged));
        /// <summary>
        /// 中心画线指向的角度（北上顺时针）
        /// </summary>
        public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register("Heading", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)0));
        /// <summary>
        /// 激光扫描仪的俯仰角（上仰为正，下沉为负）
        /// </summary>
        public static readonly DependencyProperty PitchProperty = DependencyProperty.Register("Pitch", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)0));
        /// <summary>
        /// The default sweep runs from 330 to 30 degrees, across north; the bounds are kept as
        /// given, so ScanFrom may be larger than ScanTo.
        /// </summary>
        public static readonly DependencyProperty ScanFromProperty = DependencyProperty.Register("ScanFrom", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)330, OnScanParamPropertyChanged));
        public static readonly DependencyProperty ScanToProperty = DependencyProperty.Register("ScanTo", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)30, OnScanParamPropertyChanged));
        public static readonly DependencyProperty PitchFromProperty = DependencyProperty.Register("PitchFrom", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)0, OnScanParamPropertyChanged));
        public static readonly DependencyProperty PitchToProperty = DependencyProperty.Register("PitchTo", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)0, OnScanParamPropertyChanged));
        /// <summary>
        /// All scan parameters share one callback that rewrites every scan part at once, so
        /// changing any single value refreshes the whole text.
        /// </summary>
        public static readonly DependencyProperty TotalDurationProperty = DependencyProperty.Register("TotalDuration", typeof(int), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata(3600, OnScanParamPropertyChanged));
        public static readonly DependencyProperty ScanIntervalProperty = DependencyProperty.Register("ScanInterval", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)1, OnScanParamPropertyChanged));
        /// <summary>
        /// This property has no change callback; its value reaches the scan text the next time a
        /// scan parameter or the detect mode changes.
        /// </summary>
        public static readonly DependencyProperty DetectingRangeProperty = DependencyProperty.Register("DetectingRange", typeof(double), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata((double)30000));
        /// <summary>
        /// The Fixed default maps to the Fix visual state.
        /// </summary>
        public static readonly DependencyProperty DetectModeProperty = DependencyProperty.Register("DetectMode", typeof(DetectMode), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata(DetectMode.Fixed, OnDetectModePropertyChanged));
        public static readonly DependencyProperty LidarNameProperty = DependencyProperty.Register("LidarName", typeof(string), typeof(LidarLocatorControl),
            new FrameworkPropertyMetadata(null));
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static LidarLocatorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LidarLocatorControl), new FrameworkPropertyMetadata(typeof(LidarLocatorControl)));
        }

        public override void OnApplyTemplate()
        {
            // In the designer the control gets a placeholder name, so the template has text to
            // show.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                LidarName = "001";
            }

            // The ellipse and the two angle handles are used right away, so the template has to
            // supply them; the other parts are checked for null wherever they are used.
            _cbxScanMode = Template.FindName("cbxScanMode", this) as ComboBox;
            _rbHalf = Template.FindName("rbHalf", this) as RadioButton;
            _rbCompleted = Template.FindName("rbCompletedDome", this) as RadioButton;
            _tbxPitchStart = Template.FindName("pitchStart", this) as TextBox;
            _tbxPitchEnd = Template.FindName("pitchEnd", this) as TextBox;
            _locationPoint = Template.FindName("ellipse", this) as UIElement;
            // The right button on the location point drives the heading drag, and KeyDown lets
            // Escape cancel it.
            _locationPoint.MouseRightButtonDown += new MouseButtonEventHandler(_locationPoint_MouseRightButtonDown);
            _locationPoint.MouseMove += new MouseEventHandler(_locationPoint_MouseMove);
            _locationPoint.MouseRightButtonUp += new MouseButtonEventHandler(_locationPoint_MouseRightButtonUp);
            _locationPoint.KeyDown += new KeyEventHandler(_locationPoint_KeyDown);
            _startAngleHandle = Template.FindName("startAngleHandle", this) as UIElement;
            // Both angle handles share the same three handlers, which tell them apart by sender or
            // by the drag flags.
            _startAngleHandle.MouseLeftButtonDown += new MouseButtonEventHandler(angleHandle_MouseLeftButtonDown);
            _startAngleHandle.MouseLeftButtonUp += new MouseButtonEventHandler(angleHandle_MouseLeftButtonUp);
            _startAngleHandle.MouseMove += new MouseEventHandler(angleHandle_MouseMove);

            _endAngleHandle = Template.FindName("endAngleHandle", this) as UIElement;
            _endAngleHandle.MouseLeftButtonDown += new MouseButtonEventHandler(angleHandle_MouseLeftButtonDown);
            _endAngleHandle.MouseLeftButtonUp += new MouseButtonEventHandler(angleHandle_MouseLeftButtonUp);
            _endAngleHandle.MouseMove += new MouseEventHandler(angleHandle_MouseMove);

            _txtScanInfo = Template.FindName("txtScanInfo", this) as TextBlock;

            // States set before a template existed had nothing to go to, so every group is
            // replayed here; CancelChangeHeading must come after the ellipse lookup because it
            // releases capture on it.
            CancelChangeHeading();
            OnDetectModeChanged();
            OnRemoterStateChanged();
            OnRunningStateChanged();
        }

        void _locationPoint_KeyDown(object sender, KeyEventArgs e)
        {
            if (_newHeadingDragging && e.Key == Key.Escape)
            {
                CancelChangeHeading();
            }
        }

        /// <summary>
        /// Handled keeps the press from reaching elements below, and capture keeps MouseMove and
        /// button-up coming to the ellipse even when the pointer leaves it.
        /// </summary>
        void _locationPoint_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (RemoterState == RemoterState.OnLine
                && (RunningState == null || RunningState.Statu==ItemStatu.Idle)
                )
            {
                // Seeding from Heading means a click without movement requests the current
                // heading.
                NewHeading = Heading;
                e.Handled = true;
                _newHeadingDragging = true;
                _locationPoint.CaptureMouse();
                VisualStateManager.GoToState(this, "ChangingHeading", true);
            }
        }

        void _locationPoint_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_newHeadingDragging)
            {
                e.Handled = true;
                // The drag ends first, which leaves NewHeading as dragged, and then listeners
                // receive that value.
                CancelChangeHeading();
                if (NewHeadingRequested != null)
                {
                    NewHeadingRequested(this, 
                        new NewHeadingRequestedEventArgs()
                        {
                            NewHeading = NewHeading
                        });
                }
            }
        }

        void _locationPoint_MouseMove(object sender, MouseEventArgs e)
        {
            if (_newHeadingDragging)
            {
                e.Handled = true;
                Point pos = e.GetPosition(this);
                // The centre of the control is the pivot for the angle.
                double cx = ActualWidth / 2, cy = ActualHeight / 2;
                
                // Atan2 takes the sideways offset first and the upward offset second, because
                // screen y grows downward, so the angle is measured clockwise from north: a
                // pointer right of centre gives 90, below gives 180, and left gives -90, which the
                // next line turns into 270.
                double a = Math.Atan2(pos.X - cx, cy - pos.Y) * 180 / Math.PI;
                if (a < 0) a += 360;

                NewHeading = a;
            }
        }
        /// <summary>
        /// Used both to end a drag normally and to abort it; NewHeading is left unchanged.
        /// </summary>
        private void CancelChangeHeading()
        {
            VisualStateManager.GoToState(this, "NoOperation", true);
            _locationPoint.ReleaseMouseCapture();
            _newHeadingDragging = false;
        }
        /// <summary>
        /// This uses the same online-and-idle gate as the heading drag; the sender decides which
        /// handle's flag is set and which handle captures the mouse.
        /// </summary>
        void angleHandle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (RemoterState == RemoterState.OnLine
                && (RunningState == null  || RunningState.Statu == ItemStatu.Idle)
                )
            {
                if (sender == _startAngleHandle)
                {
                    e.Handled = true;
                    _startAngleHandleDragging = true;
                    _startAngleHandle.CaptureMouse();
                }
                else if (sender == _endAngleHandle)
                {
                    e.Handled = true;
                    _endAngleHandleDragging = true;
                    _endAngleHandle.CaptureMouse();
                }
            }
        }
        void angleHandle_MouseMove(object sender, MouseEventArgs e)
        {
            // The flags, not the sender, decide which bound moves; capture sends the moves to the
            // pressed handle anyway.
            if (_startAngleHandleDragging)
            {
                e.Handled = true;
                Point pos = e.GetPosition(this);
                double cx = ActualWidth / 2, cy = ActualHeight/2;
                
                // This is the same clockwise-from-north math as the heading drag; for example, a
                // pointer straight above centre gives 0.
                double a = Math.Atan2(pos.X - cx, cy - pos.Y) * 180 / Math.PI;
                if (a < 0) a += 360;

                // Setting ScanFrom fires OnScanParamChanged, so the scan text follows the drag as
                // it happens.
                ScanFrom = a;
            }
            else if (_endAngleHandleDragging)
            {
                e.Handled = true; 
                Point pos = e.GetPosition(this);
                double cx = ActualWidth / 2, cy = ActualHeight/2;
                double a = Math.Atan2(pos.X - cx, cy - pos.Y) * 180 / Math.PI;
                if (a < 0)
                    a += 360;

                ScanTo = a;
            }
        }
        void angleHandle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release capture on both handles and clear both flags, whichever one was dragging.
            if (_startAngleHandleDragging || _endAngleHandleDragging)
            {
                e.Handled = true;
                _startAngleHandle.ReleaseMouseCapture();
                _endAngleHandle.ReleaseMouseCapture();
                _startAngleHandleDragging = false;
                _endAngleHandleDragging = false;
            }
        }
        /// <summary>
        /// 雷达新航向角。
        /// </summary>
        public double NewHeading
        {
            get { return (double)GetValue(NewHeadingProperty); }
            set { SetValue(NewHeadingProperty, value); }
        }
        public GeoLocation Location
        {
            get { return (GeoLocation)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }
        private static void OnLocationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarLocatorControl)sender).OnLocationChanged();
        }
        private void OnLocationChanged()
        {
            // A null Location leaves the element's map envelope where it was.
            if (Location != null)
            {
                // The position goes through GPSToMars.ToMars before projection; the projected
                // point's extent then becomes this control's envelope in the ElementLayer, which
                // places the marker at that map point.
                GeoLocation loc = GPSToMars.ToMars(Location);
                ESRI.ArcGIS.Client.Geometry.Geometry geom = prj.FromGeographic(new MapPoint(loc.Longitude, loc.Latitude));
                ESRI.ArcGIS.Client.ElementLayer.SetEnvelope(this, geom.Extent);
            }
        }
        public RemoterState RemoterState
        {
            get { return (RemoterState)GetValue(RemoterStateProperty); }
            set { SetValue(RemoterStateProperty, value); }
        }
        private static void OnRemoterStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarLocatorControl)sender).OnRemoterStateChanged();
        }
        /// <summary>
        /// 控制中控激活状态。
        /// </summary>
        private void OnRemoterStateChanged()
        {
            // Any state other than OnLine, including the OffLine default, shows NotActive.
            if (RemoterState == RemoterState.OnLine) VisualStateManager.GoToState(this, "Active", true);
            else VisualStateManager.GoToState(this, "NotActive", true);
        }
        public LUCItemStatu RunningState
        {
            get { return (LUCItemStatu)GetValue(RunningStateProperty); }
            set { SetValue(RunningStateProperty, value); }
        }
        private static void OnRunningStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarLocatorControl)sender).OnRunningStateChanged();
        }
        private void OnRunningStateChanged()
        {
            // Only a Working status shows Working; null and every other status show Idle.
            if (RunningState != null && RunningState.Statu == ItemStatu.Working)
            {
                VisualStateManager.GoToState(this, "Working", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Idle", true);
            }
        }
        /// <summary>
        /// 雷达当前航向角
        /// </summary>
        public double Heading
        {
            get
            {
                return (double)GetValue(HeadingProperty);
            }
            set
            {
                SetValue(HeadingProperty, value);
            }
        }
        public double Pitch
        {
            get
            {
                return (double)GetValue(PitchProperty);
            }
            set
            {
                SetValue(PitchProperty, value);
            }
        }
        /// <summary>
        /// 指示遍历搜索方位从
        /// </summary>
        public double ScanFrom
        {
            get { return (double)GetValue(ScanFromProperty); }
            set { SetValue(ScanFromProperty, value); }
        }
        /// <summary>
        /// 指示遍历搜索方位到
        /// </summary>
        public double ScanTo
        {
            get { return (double)GetValue(ScanToProperty); }
            set { SetValue(ScanToProperty, value); }
        }
        public double PitchFrom
        {
            get { return (double)GetValue(PitchFromProperty); }
            set { SetValue(PitchFromProperty, value); }
        }
        public double PitchTo
        {
            get { return (double)GetValue(PitchToProperty); }
            set { SetValue(PitchToProperty, value); }
        }
        public int TotalDuration
        {
            get { return (int)GetValue(TotalDurationProperty); }
            set { SetValue(TotalDurationProperty, value); }
        }
        public double ScanInterval
        {
            get { return (double)GetValue(ScanIntervalProperty); }
            set { SetValue(ScanIntervalProperty, value); }
        }
        private static void OnScanParamPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarLocatorControl)sender).OnScanParamChanged();
        }
        /// <summary>
        /// Shows the scan parameters in the scan parts the template holds. A pitch range past the
        /// zenith sweeps the complete dome, one up to it half of the dome.
        /// </summary>
        private void OnScanParamChanged()
        {
            // This selects by value, so the combo box items need to be DetectMode values for an
            // item to be selected.
            if (_cbxScanMode != null) _cbxScanMode.SelectedItem = DetectMode;
            // F1 keeps one decimal; for example, 12.34 shows as 12.3.
            if (_tbxPitchStart != null) _tbxPitchStart.Text = PitchFrom.ToString("F1");
            if (_tbxPitchEnd != null) _tbxPitchEnd.Text = PitchTo.ToString("F1");
            // The two radio buttons are always set opposite each other: PitchTo 120 checks the
            // complete dome, while exactly 90 still counts as half.
            if (_rbCompleted != null) _rbCompleted.IsChecked = PitchTo > 90;
            if (_rbHalf != null) _rbHalf.IsChecked = PitchTo <= 90;
            // Labels come from resources; angles show with one decimal, the range with none and
            // the duration as an integer, so the defaults give 330.0°~30.0°, 0.0°~0.0°, 1.0°,
            // 30000m and 3600s.
            if (_txtScanInfo != null)
                _txtScanInfo.Text = string.Format("{0} {1:F1}°~{2:F1}°  {3} {4:F1}°~{5:F1}°  {6} {7:F1}°  {8} {9:F0}m  {10} {11}s",
                    Properties.Resources.txtHeadingRange, ScanFrom, ScanTo, Properties.Resources.txtPitchRange, PitchFrom, PitchTo,
                    Properties.Resources.txtAnglesPerData, ScanInterval, Properties.Resources.Range, DetectingRange,
                    Properties.Resources.txtTotalDuration, TotalDuration);
        }
        public double DetectingRange
        {
            get { return (double)GetValue(DetectingRangeProperty); }
            set { SetValue(DetectingRangeProperty, value); }
        }
        public DetectMode DetectMode
        {
            get { return (DetectMode)GetValue(DetectModeProperty); }
            set { SetValue(DetectModeProperty, value); }
        }

        private static void OnDetectModePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarLocatorControl)sender).OnDetectModeChanged();
        }
        private void OnDetectModeChanged()
        {
            // Fixed, Sailing and Tracking share the Fix state, and the two scan modes also refresh
            // the scan text, which matters when a template has just supplied the parts; any other
            // mode leaves the DetectMode group unchanged.
            switch (DetectMode)
            {
                case DetectMode.Fixed:
                case DetectMode.Sailing:
                case DetectMode.Tracking:
                    VisualStateManager.GoToState(this, "Fix", true);
                    break;
                case DetectMode.PlanarScan:
                    VisualStateManager.GoToState(this, "PlanarScan", true);
                    OnScanParamChanged();
                    break;
                case DetectMode.Scan:
                    VisualStateManager.GoToState(this, "Scan", true);
                    OnScanParamChanged();
                    break;
            }
        }

        public string LidarName
        {
            get { return (string)GetValue(LidarNameProperty); }
            set { SetValue(LidarNameProperty, value); }
        }
    }
    /// <summary>
    /// Carries the heading chosen by a right-drag, in degrees clockwise from north, from 0 up to
    /// but not including 360.
    /// </summary>
    public class NewHeadingRequestedEventArgs : EventArgs
    {
        public double NewHeading { get; set; }
    }
}
