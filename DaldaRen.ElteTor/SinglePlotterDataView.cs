/*
 * Single-chart lidar view built on the template part PART_Plot1. It mirrors the chart's algorithm
 * selection into SelectedAlgrithms, exposes the chart's palette, and runs each loader hook on the
 * UI thread against the chart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using System.Data.Linq;
using PMTracer;
using System.ComponentModel;

namespace DaldaRen.ElteTor
{
    public class SinglePlotterDataView : DataView
    {
        #region Properties

        /// <summary>
        /// Registered without metadata, so the default is DateTime's default value and changes
        /// trigger no callback.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register("SelectedDateTime", typeof(DateTime), typeof(SinglePlotterDataView));

        public DateTime SelectedDateTime
        {
            get { return (DateTime)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }
        #endregion

        LidarDataChartControl _plot1;

        static SinglePlotterDataView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SinglePlotterDataView), new FrameworkPropertyMetadata(typeof(SinglePlotterDataView)));
        }

        public override void OnApplyTemplate()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // The part must exist as LidarDataChartControl, since it is dereferenced right after
            // the as-cast; design mode skips all wiring.
            _plot1 = Template.FindName("PART_Plot1", this) as LidarDataChartControl;
            _plot1.SelectedAlgorithmsChanged += OnSelectedAlgorithmsChanged;
            SelectedAlgrithms = _plot1.SelectedAlgrithms;
        }

        public override void OnRawDatasChanged()
        {
        }

        /// <summary>
        /// Read from the chart on each access, so the template must already be applied and the
        /// chart's palette must be a RangeUniformLinearPalette; otherwise the access throws.
        /// </summary>
        public RangeUniformLinearPalette Palette
        {
            get { return (RangeUniformLinearPalette)_plot1.palette.Palette; }
        }

        /// <summary>
        /// The null check covers loader events that arrive before the template is applied or in
        /// design mode.
        /// </summary>
        protected override void OnLoadDataEnd()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 != null)
                    _plot1.OnEndLoading();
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
            }));
        }

        protected override void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, double pitch,double heading,double resolution)
        {
            // Invoke runs on the UI thread and waits. A result reaches the chart only when its
            // flag overlaps the chart's selection: A|B accepts a B result and drops C.
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 != null && (_plot1.SelectedAlgrithms & algrithm) != 0)
                    _plot1.AddData(algrithm, dt, data, pitch, heading,resolution);
            }));
        }

        /// <summary>
        /// When the chart's change leaves the value equal, WPF raises no property callback, so the
        /// event is raised here instead; either way listeners hear each chart change once.
        /// </summary>
        void OnSelectedAlgorithmsChanged(Object sender, SelectedAlgrithmsChangedEventArgs e)
        {
            Algrithm oldValue = SelectedAlgrithms;
            SelectedAlgrithms = _plot1.SelectedAlgrithms;
            if (oldValue == SelectedAlgrithms)
                NotifySelectedAlgrithmsChanged();
        }

        protected override void OnLoadingCaculatedDataBegin()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 != null)
                    _plot1.OnLoadingCaculatedDataBegin();
            }));
        }

        protected override void OnLoadingCaculatedDataEnd()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 != null)
                    _plot1.OnLoadingCaculatedDataEnd();
            }));
        }
    }
}
