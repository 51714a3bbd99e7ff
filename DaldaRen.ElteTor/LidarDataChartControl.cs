/*
 * Hosts a lidar data view made of a main time plot with a heatmap layer, a color palette bar and a
 * signal curve plot, plus an algorithm selector that drives an AlgrithmGraphMaker. A host
 * typically brackets loading with OnLoading/OnEndLoading or
 * OnLoadingCaculatedDataBegin/OnLoadingCaculatedDataEnd and feeds samples in between through
 * AddData, which forwards them to the graph maker. Raw samples arrive through the RawDatas source,
 * and the main plot's vertical cursor is coerced onto their acquisition times, publishing the
 * nearest sample as SelectedRawData. Palette range changes set the curve plot's horizontal extent,
 * palette changes recolor the heatmap, and dependency properties and plain flags toggle rows,
 * columns, cursors, axis titles and a vertical range limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using DaldaRen.Tools;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay;
using System.Collections.ObjectModel;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using Microsoft.Research.DynamicDataDisplay.Common.Auxiliary;
using DaldaRen.Controls.WPF;
using Microsoft.Win32;
using System.Data.Linq;

namespace DaldaRen.ElteTor
{
    public partial class LidarDataChartControl : UserControl
    {
        /// <summary>
        /// One restriction instance shared by the range-limit logic: OnEnableRangeLimitationChanged
        /// adds or removes this same object and OnRangeLimitationChanged rewrites its Range in
        /// place, so a new limit applies without re-adding it. Its starting 0..1 range equals what
        /// RangeLimitation's default of 0 maps to.
        /// </summary>
        RangeRestriction _plotRangeRestriction = new FixedVerticalRangeRestriction(0, 1);
        /// <summary>
        /// These four flags back plain CLR properties, so unlike the dependency properties below
        /// they raise no change notification and cannot be targets of WPF bindings.
        /// </summary>
        bool _showVerticalAxisTitle = true;
        bool _showMainGraph = true;
        bool _showColorSampleBar = true;
        bool _showSignalGraph = true;
        /// <summary>
        /// Built in the constructor with this control; it receives samples through AddData and
        /// builds graphs when the selector's choice changes.
        /// </summary>
        AlgrithmGraphMaker _graphMaker;

        public LidarDataChartControl()
        {
            InitializeComponent();

            // The designer gets only the XAML tree; none of the plot wiring below runs there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Raises the heatmap's z-order within its panel.
            Panel.SetZIndex(_heatmap, 7);

            plot.Viewport.ClipToBoundsEnlargeFactor = 1;
            // The main plot is kept within 0..30000 vertically, while fit-to-view frames only
            // 0..5000, so FitToView opens on the lower part of that range. CalculatePoints uses
            // the same 30000 ceiling.
            plot.Restrictions.Add(new VerticalRestriction(0, 30000));
            plot.FitToViewRestrictions.Add(new VerticalRestriction(0, 5000));

            // Every value given to the vertical cursor now passes through ValueCoerceCallback,
            // which snaps it to a sample time and updates SelectedRawData.
            plot.VerticalCursor.CoerceValueFunc = ValueCoerceCallback;
            plot.HorizontalCursorValue = 100;

            layerDataPlot.Viewport.ClipToBoundsEnlargeFactor = 1;

            curvePlot.Restrictions.Add(new VerticalRestriction(0, 30000));
            curvePlot.FitToViewRestrictions.Add(new VerticalRestriction(0, 5000));

            // The selector's change handler is attached before _graphMaker exists; the handler
            // uses _graphMaker, so the order only matters if the selector fires during
            // construction.
            algrithmSelector.SelectedAlgrithmsChanged += new EventHandler(algrithmSelector_SelectedAlgrithmsChanged);
            _graphMaker = new AlgrithmGraphMaker(this);
            _heatmap.Palette = palette.Palette;
            palette.RangeChanged += new EventHandler<RangeChangedEventArgs>(palette_RangeChanged);
            palette.PaletteChanged += new EventHandler<PaletteChangedEventArgs>(palette_PaletteChanged);

            // Dependency property callbacks fire only on change, not for defaults, so the initial
            // range-data layout, axis titles, label formatters and projection text are applied
            // here by hand.
            OnShowRangeDataChanged(ShowRangeData);
            OnShowVerticalAxisTitleChanged(ShowVerticalAxisTitle);
            OnProjectionChanged(Projection);

            // Fitting waits for Loaded because FitToView needs the plots to have been laid out.
            Loaded += LidarDataChartControl_Loaded;
        }

        void LidarDataChartControl_Loaded(object sender, RoutedEventArgs e)
        {
            curvePlot.UpdateLayout();
            curvePlot.FitToView();

            plot.UpdateLayout();
            plot.FitToView();
        }

        void palette_PaletteChanged(object sender, PaletteChangedEventArgs e)
        {
            _heatmap.Palette = e.NewPalette;
        }

        public static readonly DependencyProperty VerticalCursorValueProperty = DependencyProperty.Register("VerticalCursorValue", typeof(DateTime), typeof(LidarDataChartControl));

        public DateTime VerticalCursorValue
        {
            get { return (DateTime)GetValue(VerticalCursorValueProperty); }
            set { SetValue(VerticalCursorValueProperty, value); }
        }

        void palette_RangeChanged(object sender, RangeChangedEventArgs e)
        {
            // The palette's value range becomes the curve plot's horizontal extent while its
            // vertical part is kept; a range of 0..500 gives a rectangle starting at X 0 with
            // width 500.
            curvePlot.Visible = new DataRect(e.Range.Min, curvePlot.Visible.YMin, e.Range.GetLength(), curvePlot.Visible.Height);
        }

        public static readonly DependencyProperty SelectedAlgrithmsProperty = DependencyProperty.Register("SelectedAlgrithms", typeof(Algrithm), typeof(LidarDataChartControl),
            new UIPropertyMetadata(default(Algrithm), OnSelectedAlgrithmsPropertyChanged));

        public event EventHandler<SelectedAlgrithmsChangedEventArgs> SelectedAlgorithmsChanged;

        public Algrithm SelectedAlgrithms
        {
            get { return (Algrithm)GetValue(SelectedAlgrithmsProperty); }
            set { SetValue(SelectedAlgrithmsProperty, value); }
        }

        static void OnSelectedAlgrithmsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnSelectedAlgrithmsChanged();
        }

        /// <summary>
        /// Runs only when the dependency property's value actually changes, whether set by a host
        /// or by algrithmSelector_SelectedAlgrithmsChanged.
        /// </summary>
        void OnSelectedAlgrithmsChanged()
        {
            // A choice set on the chart goes through its selector, which makes the graphs.
            algrithmSelector.SelectedAlgrithms = SelectedAlgrithms;
            // Listeners get the new value in the event args after the selector has been updated.
            if (SelectedAlgorithmsChanged != null)
            {
                SelectedAlgorithmsChanged(this, new SelectedAlgrithmsChangedEventArgs()
                {
                    SelectedValue = SelectedAlgrithms
                });
            }
        }

        public static readonly DependencyProperty AvaliableAlgrithmsProperty = DependencyProperty.Register("AvaliableAlgrithms", typeof(Algrithm[]), typeof(LidarDataChartControl),
            new FrameworkPropertyMetadata(null));

        public Algrithm[] AvaliableAlgrithms
        {
            get { return (Algrithm[])GetValue(AvaliableAlgrithmsProperty); }
            set { SetValue(AvaliableAlgrithmsProperty, value); }
        }

        public static readonly DependencyProperty ShowRangeDataProperty = DependencyProperty.Register("ShowRangeData", typeof(bool), typeof(LidarDataChartControl),
            new FrameworkPropertyMetadata(false, OnShowRangeDataPropertyChanged));

        public bool ShowRangeData
        {
            get { return (bool)GetValue(ShowRangeDataProperty); }
            set { SetValue(ShowRangeDataProperty, value); }
        }

        static void OnShowRangeDataPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnShowRangeDataChanged((bool)args.NewValue);
        }

        void OnShowRangeDataChanged(bool showRangeData)
        {
            // With range data shown, rows 0 and 2 split the height equally (5* each) around a
            // 4-pixel row 1; otherwise row 0 takes all space and rows 1 and 2 shrink to zero.
            if (showRangeData)
            {
                layout.RowDefinitions[0].Height = new GridLength(5, GridUnitType.Star);
                layout.RowDefinitions[1].Height = new GridLength(4, GridUnitType.Pixel);
                layout.RowDefinitions[2].Height = new GridLength(5, GridUnitType.Star);

                // The horizontal cursors on both plots are shown only together with the range
                // rows.
                MainPlot.HorizontalCursorVisibility = Visibility.Visible;
                curvePlot.HorizontalCursorVisibility = Visibility.Visible;
            }
            else
            {
                layout.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                layout.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                layout.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);

                MainPlot.HorizontalCursorVisibility = Visibility.Collapsed;
                curvePlot.HorizontalCursorVisibility = Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty StartXProperty = DependencyProperty.Register("StartX", typeof(double), typeof(LidarDataChartControl),
            new UIPropertyMetadata(0.0, OnStartXPropertyChanged));

        public double StartX
        {
            get { return (double)GetValue(StartXProperty); }
            set { SetValue(StartXProperty, value); }
        }

        static void OnStartXPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnDataPositionChanged();
        }

        public static readonly DependencyProperty StartYProperty = DependencyProperty.Register("StartY", typeof(double), typeof(LidarDataChartControl),
            new UIPropertyMetadata(0.0, OnStartYPropertyChanged));

        public double StartY
        {
            get { return (double)GetValue(StartYProperty); }
            set { SetValue(StartYProperty, value); }
        }

        static void OnStartYPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnDataPositionChanged();
        }

        public static readonly DependencyProperty EndXProperty = DependencyProperty.Register("EndX", typeof(double), typeof(LidarDataChartControl),
            new UIPropertyMetadata(0.0, OnEndXPropertyChanged));

        public double EndX
        {
            get { return (double)GetValue(EndXProperty); }
            set { SetValue(EndXProperty, value); }
        }

        static void OnEndXPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnDataPositionChanged();
        }

        public static readonly DependencyProperty EndYProperty = DependencyProperty.Register("EndY", typeof(double), typeof(LidarDataChartControl),
            new UIPropertyMetadata(0.0, OnEndYPropertyChanged));

        public double EndY
        {
            get { return (double)GetValue(EndYProperty); }
            set { SetValue(EndYProperty, value); }
        }

        static void OnEndYPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnDataPositionChanged();
        }

        /// <summary>
        /// Each of StartX, StartY, EndX and EndY redraws the range segment immediately, so while a
        /// host sets the four values one by one the segment passes through intermediate positions.
        /// </summary>
        void OnDataPositionChanged()
        {
            CalculatePoints(new Point(StartX, StartY), new Point(EndX, EndY));
        }

        /// <summary>
        /// Extends the line through p1 and p2, written as y = kx + b, to the vertical limits 0 and
        /// 30000. For p1 (10, 1000) and p2 (20, 3000): k = 200, b = -1000, so the segment runs from
        /// (5, 0) to (155, 30000).
        /// </summary>
        void CalculatePoints(Point p1, Point p2)
        {
            double k = (p2.Y - p1.Y) / (p2.X - p1.X);
            double b = p1.Y - k * p1.X;

            rangeSegment.StartPoint = new Point(-b / k, 0);
            rangeSegment.EndPoint = new Point((30000 - b) / k, 30000);
        }

        public static readonly DependencyProperty RefValueProperty = DependencyProperty.Register("RefValue", typeof(float), typeof(LidarDataChartControl),
            new PropertyMetadata((float)0));

        public float RefValue
        {
            get { return (float)GetValue(RefValueProperty); }
            set { SetValue(RefValueProperty, value); }
        }

        public static readonly DependencyProperty ShowCurveRangePointsProperty = DependencyProperty.Register("ShowCurveRangePoints", typeof(bool), typeof(LidarDataChartControl),
            new FrameworkPropertyMetadata(false, OnShowCurveRangePointsPropertyChanged));

        public bool ShowCurveRangePoints
        {
            get { return (bool)GetValue(ShowCurveRangePointsProperty); }
            set { SetValue(ShowCurveRangePointsProperty, value); }
        }

        static void OnShowCurveRangePointsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnShowCurveRangePointsDataChanged((bool)args.NewValue);
        }

        void OnShowCurveRangePointsDataChanged(bool showCurveRangePoints)
        {
            // The two position markers, the segment and the reference value text box are shown or
            // collapsed as a group.
            if (showCurveRangePoints)
            {
                rangeStartPosition.Visibility = Visibility.Visible;
                rangeEndPosition.Visibility = Visibility.Visible;
                rangeSegment.Visibility = Visibility.Visible;
                tbRefValue.Visibility = Visibility.Visible;
            }
            else
            {
                rangeStartPosition.Visibility = Visibility.Collapsed;
                rangeEndPosition.Visibility = Visibility.Collapsed;
                rangeSegment.Visibility = Visibility.Collapsed;
                tbRefValue.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Exposes the internal plot so hosts can work with its cursors, viewport and restrictions
        /// directly.
        /// </summary>
        public DaldaRen.Controls.WPF.Plotter2DEx MainPlot
        {
            get { return plot; }
        }

        public AlgrithmSelector AlgrithmSelector
        {
            get { return algrithmSelector; }
        }

        public static readonly DependencyProperty ProjectionProperty = DependencyProperty.Register("Projection", typeof(GraphProjection), typeof(LidarDataChartControl),
            new UIPropertyMetadata(GraphProjection.Horizontal, OnProjectionPropertyChanged));

        public GraphProjection Projection
        {
            get { return (GraphProjection)GetValue(ProjectionProperty); }
            set { SetValue(ProjectionProperty, value); }
        }

        static void OnProjectionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnProjectionChanged((GraphProjection)args.NewValue);
        }

        void OnProjectionChanged(GraphProjection projection)
        {
            // With axis titles hidden the projection is not applied now;
            // OnShowVerticalAxisTitleChanged calls this method again when titles are turned back
            // on, so the current Projection is picked up then.
            if (!ShowVerticalAxisTitle)
                return;

            // Both plots always get the same vertical axis title; a projection value outside these
            // three cases leaves the existing text unchanged.
            switch (projection)
            {
                case GraphProjection.Horizontal:
                    txtMainPlotVerticalAxis.Text = "距离";
                    txtCurvePlotVerticalAxis.Text = "距离";
                    break;
                case GraphProjection.Slope:
                    txtMainPlotVerticalAxis.Text = "地面距离";
                    txtCurvePlotVerticalAxis.Text = "地面距离";
                    break;
                case GraphProjection.Vertical:
                    txtMainPlotVerticalAxis.Text = "高度";
                    txtCurvePlotVerticalAxis.Text = "高度";
                    break;
            }
        }

        public bool ShowMainGraph
        {
            get { return _showMainGraph; }
            // Unlike ShowVerticalAxisTitle, this setter re-applies the layout on every assignment,
            // even when the value is unchanged.
            set
            {
                _showMainGraph = value;
                if (value)
                {
                    plot.Visibility = Visibility.Visible;
                    layout.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
                    layout.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Auto);
                }
                else
                {
                    // The combined width is read before the plot is collapsed and is given to the
                    // curve plot, while column 3 switches to star sizing so that column can take
                    // up the freed space.
                    double width = plot.Width + palette.Width + curvePlot.Width;

                    plot.Visibility = Visibility.Collapsed;
                    layout.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
                    layout.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Star);

                    curvePlot.Width = width;
                    curvePlot.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Collapsing the palette only hides it; its RangeChanged and PaletteChanged handlers stay
        /// attached.
        /// </summary>
        public bool ShowColorSampleBar
        {
            get { return _showColorSampleBar; }
            set
            {
                _showColorSampleBar = value;
                if (value)
                    palette.Visibility = Visibility.Visible;
                else
                    palette.Visibility = Visibility.Collapsed;
            }
        }

        public bool ShowSignalGraph
        {
            get { return _showSignalGraph; }
            set
            {
                _showSignalGraph = value;
                if (value)
                    curvePlot.Visibility = Visibility.Visible;
                else
                    curvePlot.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only a real change reaches OnShowVerticalAxisTitleChanged, so repeated assignments of
        /// the same value do nothing.
        /// </summary>
        public bool ShowVerticalAxisTitle
        {
            get { return _showVerticalAxisTitle; }
            set
            {
                if (_showVerticalAxisTitle != value)
                {
                    _showVerticalAxisTitle = value;
                    OnShowVerticalAxisTitleChanged(value);
                }
            }
        }

        void OnShowVerticalAxisTitleChanged(bool showVerticalAxisTitle)
        {
            if (showVerticalAxisTitle)
            {
                // Restores the projection-dependent titles, which OnProjectionChanged skipped
                // while titles were off.
                OnProjectionChanged(Projection);

                ((VerticalAxis)plot.MainVerticalAxis).LabelProvider.CustomFormatter = tick =>
                                                                                          {
                                                                                              // Ticks below 1000 show whole meters, larger ones
                                                                                              // kilometers with one decimal: 850 shows as "850m",
                                                                                              // 2500 as "2.5km".
                                                                                              if (tick.Tick < 1000)
                                                                                                  return string.Format("{0:F0}m", tick.Tick);
                                                                                              else
                                                                                                  return string.Format("{0:F1}km", tick.Tick / 1000);
                                                                                          };
                ((VerticalAxis)curvePlot.MainVerticalAxis).LabelProvider.CustomFormatter = tick =>
                                                                                          {
                                                                                              if (tick.Tick < 1000)
                                                                                                  return string.Format("{0:F0}m", tick.Tick);
                                                                                              else
                                                                                                  return string.Format("{0:F1}km", tick.Tick / 1000);
                                                                                          };
            }
            else
            {
                // Turning titles off also clears both custom formatters, so the axes go back to
                // their default labels.
                txtMainPlotVerticalAxis.Text = "";
                txtCurvePlotVerticalAxis.Text = "";
                ((VerticalAxis)plot.MainVerticalAxis).LabelProvider.CustomFormatter = null;
                ((VerticalAxis)curvePlot.MainVerticalAxis).LabelProvider.CustomFormatter = null;
            }
        }

        public static readonly DependencyProperty EnableRangeLimitationProperty = DependencyProperty.Register("EnableRangeLimitation", typeof(bool),
            typeof(LidarDataChartControl), new FrameworkPropertyMetadata(false, OnEnableRangeLimitationPropertyChanged));

        public bool EnableRangeLimitation
        {
            get { return (bool)GetValue(EnableRangeLimitationProperty); }
            set { SetValue(EnableRangeLimitationProperty, value); }
        }

        static void OnEnableRangeLimitationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnEnableRangeLimitationChanged();
        }

        void OnEnableRangeLimitationChanged()
        {
            // The callback fires only on a real change of the dependency property, so the same
            // restriction object is added or removed once per toggle.
            if (EnableRangeLimitation)
            {
                plot.Restrictions.Add(_plotRangeRestriction);
            }
            else
            {
                plot.Restrictions.Remove(_plotRangeRestriction);
            }
        }

        public static readonly DependencyProperty RangeLimitationProperty = DependencyProperty.Register("RangeLimitation", typeof(double),
            typeof(LidarDataChartControl), new FrameworkPropertyMetadata((double)0, OnRangeLimitationPropertyChanged));

        public double RangeLimitation
        {
            get { return (double)GetValue(RangeLimitationProperty); }
            set { SetValue(RangeLimitationProperty, value); }
        }

        static void OnRangeLimitationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnRangeLimitationChanged();
        }

        void OnRangeLimitationChanged()
        {
            // Zero or negative limits fall back to the 0..1 range the restriction started with; a
            // limit of 3000 gives 0..3000. The change takes effect on the plot only while
            // EnableRangeLimitation has the restriction added.
            if (RangeLimitation <= 0)
                _plotRangeRestriction.Range = new Range<double>(0, 1);
            else
                _plotRangeRestriction.Range = new Range<double>(0, RangeLimitation);
        }

        public Heatmap Heatmap
        {
            get { return _heatmap; }
        }

        public static readonly DependencyProperty HeatmapTitleProperty = DependencyProperty.Register("HeatmapTitle", typeof(string), typeof(LidarDataChartControl),
            new FrameworkPropertyMetadata(null, OnHeatmapTitlePropertyChanged));

        public string HeatmapTitle
        {
            get { return (string)GetValue(HeatmapTitleProperty); }
            set { SetValue(HeatmapTitleProperty, value); }
        }

        static void OnHeatmapTitlePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((LidarDataChartControl)sender).OnHeatmapTitleChanged();
        }

        /// <summary>
        /// Called only on change; with the default null title the label keeps whatever text the
        /// XAML gives it.
        /// </summary>
        void OnHeatmapTitleChanged()
        {
            // The signal profile's value axis shows the quantity of the heatmap.
            txtCurvePlotHorizontalAxis.Text = HeatmapTitle;
        }

        public static readonly DependencyProperty HeatmapUnitNameProperty = DependencyProperty.Register("HeatmapUnitName", typeof(string), typeof(LidarDataChartControl),
            new FrameworkPropertyMetadata(null, OnHeatmapUnitNamePropertyChanged));

        public string HeatmapUnitName
        {
            get { return (string)GetValue(HeatmapUnitNameProperty); }
            set { SetValue(HeatmapUnitNameProperty, value); }
        }

        static void OnHeatmapUnitNamePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((LidarDataChartControl)sender).OnHeatmapUnitNameChanged();
        }

        void OnHeatmapUnitNameChanged()
        {
            // Wraps a unit in parentheses, so "dB" shows as "(dB)"; null or empty clears the
            // label.
            txtCurvePlotHorizontalAxisUnit.Text = string.IsNullOrEmpty(HeatmapUnitName) ? "" : string.Format("({0})", HeatmapUnitName);
        }

        public static readonly DependencyProperty ParamsProperty = DependencyProperty.Register("Params", typeof(AlgrithmParams), typeof(LidarDataChartControl));

        public AlgrithmParams Params
        {
            get { return (AlgrithmParams)GetValue(ParamsProperty); }
            set { SetValue(ParamsProperty, value); }
        }

        public static readonly DependencyProperty RawDatasProperty = DependencyProperty.Register("RawDatas", typeof(ObservableDataSource<LidarRawData>), typeof(LidarDataChartControl),
            new FrameworkPropertyMetadata((ObservableDataSource<LidarRawData>)null, OnRawDatasPropertyChanged));

        public ObservableDataSource<LidarRawData> RawDatas
        {
            get { return (ObservableDataSource<LidarRawData>)GetValue(RawDatasProperty); }
            set { SetValue(RawDatasProperty, value); }
        }

        static void OnRawDatasPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarDataChartControl)sender).OnRawDatasChanged(args.OldValue as ObservableDataSource<LidarRawData>, args.NewValue as ObservableDataSource<LidarRawData>);
        }

        /// <summary>
        /// The handler is detached from the old source so it stops triggering re-snaps, then
        /// attached to the new one, and the cursor is re-snapped once right away for the swapped
        /// data.
        /// </summary>
        void OnRawDatasChanged(ObservableDataSource<LidarRawData> oldDatas, ObservableDataSource<LidarRawData> newDatas)
        {
            if (oldDatas != null)
                oldDatas.DataChanged -= rawDatas_DataChanged;
            if (newDatas != null)
                newDatas.DataChanged += rawDatas_DataChanged;

            OnRawDataChanged();
        }

        void rawDatas_DataChanged(object sender, EventArgs e)
        {
            OnRawDataChanged();
        }

        /// <summary>
        /// The vertical cursor snaps to the raw samples, so it snaps again to the new ones.
        /// DataChanged may be raised off the UI thread, so this is queued on the dispatcher.
        /// </summary>
        void OnRawDataChanged()
        {
            // Assigning the cursor its own value sends it through ValueCoerceCallback again, which
            // also recomputes SelectedRawData against the current samples.
            Dispatcher.BeginInvoke(new Action(() => plot.VerticalCursor.Value = plot.VerticalCursor.Value));
        }

        public DaldaRen.Tools.LidarRawData SelectedRawData
        {
            get { return (DaldaRen.Tools.LidarRawData)GetValue(SelectedRawDataProperty); }
            set { SetValue(SelectedRawDataProperty, value); }
        }

        public static readonly DependencyProperty SelectedRawDataProperty = DependencyProperty.Register("SelectedRawData", typeof(DaldaRen.Tools.LidarRawData), typeof(LidarDataChartControl),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Snaps a cursor value to the acquisition time of a raw sample and records that sample as
        /// SelectedRawData. With no source or no samples the value passes through and
        /// SelectedRawData keeps its previous value. Values at or beyond either end clamp to the
        /// first or last sample; the search in between treats the collection as ordered by
        /// ascending AcquiredAt.
        /// </summary>
        private double ValueCoerceCallback(LineCursor cursor, double value)
        {
            if (RawDatas == null || RawDatas.Collection.Count == 0)
                return value;

            if (value <= RawDatas.Collection[0].AcquiredAt.ToPlotValue())
            {
                SelectedRawData = RawDatas.Collection[0];
                return RawDatas.Collection[0].AcquiredAt.ToPlotValue();
            }
            else if (value >= RawDatas.Collection[RawDatas.Collection.Count - 1].AcquiredAt.ToPlotValue())
            {
                SelectedRawData = RawDatas.Collection[RawDatas.Collection.Count - 1];
                return RawDatas.Collection[RawDatas.Collection.Count - 1].AcquiredAt.ToPlotValue();
            }
            else
            {
                double newValue = value;

                // Because value lies strictly above the first sample's time, the first hit comes
                // at index 1 or later, so i - 1 is always a valid index.
                for (int i = 0; i < RawDatas.Collection.Count; i++)
                {
                    if (RawDatas.Collection[i].AcquiredAt.ToPlotValue() >= value)
                    {
                        double pre = RawDatas.Collection[i - 1].AcquiredAt.ToPlotValue();
                        double next = RawDatas.Collection[i].AcquiredAt.ToPlotValue();

                        // Picks the nearer neighbour; ties go to the later sample. With pre 10 and
                        // next 20, a value of 14 snaps to 10, while 15 snaps to 20 since 5 < 5 is
                        // false.
                        if (value - pre < next - value)
                        {
                            SelectedRawData = RawDatas.Collection[i - 1];
                            newValue = pre;
                        }
                        else
                        {
                            SelectedRawData = RawDatas.Collection[i];
                            newValue = next;
                        }
                        break;
                    }
                }

                return newValue;
            }
        }

        /// <summary>
        /// Graphs are built first, then the dependency property is updated, which in turn raises
        /// SelectedAlgorithmsChanged for hosts through OnSelectedAlgrithmsChanged.
        /// </summary>
        void algrithmSelector_SelectedAlgrithmsChanged(object sender, EventArgs e)
        {
            _graphMaker.MakeGraph(algrithmSelector.SelectedAlgrithms);
            SelectedAlgrithms = algrithmSelector.SelectedAlgrithms;
        }

        /// <summary>
        /// Disables algorithm selection and clears earlier graphs while data loads.
        /// OnEndLoading re-enables the selector and ends the long operation.
        /// </summary>
        public void OnLoading()
        {
            // Each long operation and graph batch begun here is closed by OnEndLoading.
            plot.BeginLongOperation();
            algrithmSelector.IsEnabled = false;
            _graphMaker.ClearData();
            // Earlier graph data is cleared before the new batch begins, so AddData calls made
            // during loading start from an empty graph maker.
            _graphMaker.BegeinMakeGraph();
        }

        public void OnEndLoading()
        {
            plot.EndLongOperation();
            algrithmSelector.IsEnabled = true;
            _graphMaker.EndMakeGraph();
        }

        /// <summary>
        /// Same preparation as OnLoading; it is paired with OnLoadingCaculatedDataEnd, which does
        /// more after the batch ends.
        /// </summary>
        public void OnLoadingCaculatedDataBegin()
        {
            plot.BeginLongOperation();
            algrithmSelector.IsEnabled = false;
            _graphMaker.ClearData();
            _graphMaker.BegeinMakeGraph();
        }

        public void OnLoadingCaculatedDataEnd()
        {
            plot.EndLongOperation();
            algrithmSelector.IsEnabled = true;
            // The graph batch is ended before the cursor and view are adjusted below.
            _graphMaker.EndMakeGraph();

            // The cursor and view adjustments need at least one raw sample; with none, only the
            // selector and plot state are restored.
            if (RawDatas != null && RawDatas.Collection.Count != 0)
            {
                plot.VerticalCursorValue = 0;
                // Moving the cursor to the last sample's time goes through ValueCoerceCallback,
                // which takes the clamp branch and selects the last sample as SelectedRawData.
                plot.VerticalCursor.Value = RawDatas.Collection[RawDatas.Collection.Count - 1].AcquiredAt.ToPlotValue();
                if (ShowMainGraph)
                {
                    DateTime firstTime = RawDatas.Collection.FirstOrDefault().AcquiredAt;
                    DateTime lastTime = RawDatas.Collection.LastOrDefault().AcquiredAt;
                    // The visible time span is set to run exactly from the first to the last
                    // sample, keeping the current vertical extent.
                    plot.Visible = new DataRect(firstTime.ToPlotValue(), plot.Visible.YMin, lastTime.ToPlotValue() - firstTime.ToPlotValue(), plot.Visible.Height);
                    plot.PerformLoad();
                }

                // When only the signal graph is shown, it is fitted to its data instead.
                if (!ShowMainGraph && !ShowColorSampleBar && ShowSignalGraph)
                    curvePlot.FitToView();
            }
        }

        /// <summary>
        /// Only forwards to the graph maker, which takes the same arguments in a different order,
        /// with the time moved to the end.
        /// </summary>
        public void AddData(Algrithm algrithm, DateTime dt, Binary data, double pitch, double heading, double resolution)
        {
            _graphMaker.AddData(algrithm, data, pitch, heading, resolution, dt);
        }
    }
}
