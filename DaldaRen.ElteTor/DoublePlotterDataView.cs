/*
 * Two-chart lidar view whose template supplies PART_Plot1 and PART_Plot2. The first chart's
 * origin, size and vertical cursor are bound two-way to the second's, so panning, zooming or
 * moving the cursor in either chart moves both. The view's SelectedAlgrithms is the union of both
 * charts' flags and is recomputed whenever either chart's selection changes. Loader hooks run on
 * the UI thread and fan out to both charts, and each calculated result goes only to the charts
 * that selected its algorithm.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using DaldaRen.Controls.WPF;
using PMTracer;
using System.Data.Linq;
using DaldaRen.Tools;
using Microsoft.Win32;
using Microsoft.Research.DynamicDataDisplay;
using System.Windows.Markup;


namespace DaldaRen.ElteTor
{
    public class DoublePlotterDataView : DataView
    {
        LidarDataChartControl _plot1;
        LidarDataChartControl _plot2;

       

        static DoublePlotterDataView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DoublePlotterDataView), new FrameworkPropertyMetadata(typeof(DoublePlotterDataView)));
        }

        /// <summary>
        /// Both template parts must exist as LidarDataChartControl, since the bindings dereference
        /// them right after the as-casts. In design mode nothing is wired and the plot fields stay
        /// null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            _plot1 = Template.FindName("PART_Plot1", this) as LidarDataChartControl;
            _plot2 = Template.FindName("PART_Plot2", this) as LidarDataChartControl;

            // The source is the second chart's MainPlot, and TwoWay pushes changes back, so either
            // chart can drive the shared view.
            _plot1.MainPlot.SetBinding(Plotter2DEx.PlotOriginXProperty, new Binding("PlotOriginX") { Source = _plot2.MainPlot, Mode= BindingMode.TwoWay});
            _plot1.MainPlot.SetBinding(Plotter2DEx.PlotOriginYProperty, new Binding("PlotOriginY") { Source = _plot2.MainPlot, Mode = BindingMode.TwoWay });
            _plot1.MainPlot.SetBinding(Plotter2DEx.PlotWidthProperty, new Binding("PlotWidth") { Source = _plot2.MainPlot, Mode = BindingMode.TwoWay });
            _plot1.MainPlot.SetBinding(Plotter2DEx.PlotHeightProperty, new Binding("PlotHeight") { Source = _plot2.MainPlot, Mode = BindingMode.TwoWay });
            _plot1.MainPlot.SetBinding(Plotter2DEx.VerticalCursorValueProperty, new Binding("VerticalCursorValue") { Source = _plot2.MainPlot, Mode = BindingMode.TwoWay });

            _plot1.SelectedAlgorithmsChanged += OnSelectedAlgorithmsChanged;
            _plot2.SelectedAlgorithmsChanged += OnSelectedAlgorithmsChanged;
            // This sets the initial union: for example, flags A|B on the first chart and C on the
            // second give A|B|C.
            SelectedAlgrithms = _plot1.SelectedAlgrithms | _plot2.SelectedAlgrithms;
        }

        public override void OnRawDatasChanged()
        {
        }

        protected override void OnLoadDataEnd()
        {
            // Invoke runs the action on the UI thread and waits for it. The null checks cover
            // loader events that arrive before the template has been applied.
            Dispatcher.Invoke(new Action(() =>
                {
                    if (_plot1 != null)
                        _plot1.OnEndLoading();
                    if (_plot2 != null)
                        _plot2.OnEndLoading();
                }));
        }

        protected override void OnLoadingProgressChanged(int progress)
        {
        }

        protected override void OnLoadDataBegin()
        {
            Dispatcher.Invoke(new Action(() =>
                {
                    if (_plot1 != null)
                        _plot1.OnLoading();
                    if (_plot2 != null)
                        _plot2.OnLoading();
                }));
        }


        /// <summary>
        /// Results are routed by bitwise AND. With the first chart on A|B and the second on C, a
        /// result tagged B reaches only the first chart, and one matching neither selection is
        /// dropped.
        /// </summary>
        protected override void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, double pitch,double heading,double resolution)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 !=null && (_plot1.SelectedAlgrithms & algrithm) != 0)
                    _plot1.AddData(algrithm, dt, data,pitch,heading,resolution);
                if (_plot2 != null && (_plot2.SelectedAlgrithms & algrithm) != 0)
                    _plot2.AddData(algrithm, dt, data, pitch, heading,resolution);
            }));
        }

        /// <summary>
        /// If the union is unchanged, for example when one chart drops A while the other still has
        /// it, WPF skips the property callback, so the event is raised here explicitly. Otherwise
        /// setting the property raises it.
        /// </summary>
        void OnSelectedAlgorithmsChanged(Object sender, SelectedAlgrithmsChangedEventArgs e)
        {
            Algrithm oldAlgs = SelectedAlgrithms;
            SelectedAlgrithms = _plot1.SelectedAlgrithms | _plot2.SelectedAlgrithms;
            if (oldAlgs == SelectedAlgrithms)
                NotifySelectedAlgrithmsChanged();
        }

        protected override void OnLoadingCaculatedDataBegin()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 != null)
                    _plot1.OnLoadingCaculatedDataBegin();
                if (_plot2 != null)
                    _plot2.OnLoadingCaculatedDataBegin();
            }));
        }

        protected override void OnLoadingCaculatedDataEnd()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 != null)
                    _plot1.OnLoadingCaculatedDataEnd();
                if (_plot2 != null)
                    _plot2.OnLoadingCaculatedDataEnd();
            }));
        }
    }
}
