/*
 * Single-chart lidar view that also manages a range palette for the chart in PART_Plot1. A palette
 * set before the template is applied is held in a field and pushed into the chart by
 * OnApplyTemplate; without one, the chart's own palette is adopted. After templating, the Palette
 * setter writes straight through. SelectedAlgrithms mirrors the chart's selection, and loader
 * hooks run on the UI thread against the chart.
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
    public class SimpleDataView : DataView
    {
        LidarDataChartControl _plot1;

        static SimpleDataView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleDataView), new FrameworkPropertyMetadata(typeof(SimpleDataView)));
        }

        public override void OnApplyTemplate()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // The part must exist as LidarDataChartControl, since it is dereferenced right after
            // the as-cast.
            _plot1 = Template.FindName("PART_Plot1", this) as LidarDataChartControl;
            _plot1.SelectedAlgorithmsChanged += OnSelectedAlgorithmsChanged;

            // Adopting the chart's palette casts it to RangeUniformLinearPalette, so the chart's
            // palette must be of that type or the cast throws.
            if (_palette == null)
                _palette = (RangeUniformLinearPalette)_plot1.palette.Palette;
            else
                _plot1.palette.Palette = _palette;

            SelectedAlgrithms = _plot1.SelectedAlgrithms;

            // Set last, so the Palette setter writes to the chart only once _plot1 and its palette
            // are in place; in design mode the flag stays false.
            templated = true;
        }

        bool templated = false;

        public override void OnRawDatasChanged()
        {
        }

        IRangePalette _palette;

        public IRangePalette Palette
        {
            get { return _palette; }
            set
            {
                // Before templating the value is only stored, and OnApplyTemplate applies it.
                if (_palette != value)
                {
                    _palette = value;
                    if (templated)
                        _plot1.palette.Palette = value;
                }
            }
        }
         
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

        /// <summary>
        /// A result is passed on only when its algorithm flag overlaps the chart's selection; with
        /// the chart on A|B, a C result is dropped.
        /// </summary>
        protected override void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, double pitch,double heading,double resolution)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_plot1 != null && (_plot1.SelectedAlgrithms & algrithm) != 0)
                    _plot1.AddData(algrithm, dt, data,pitch,heading,resolution);
            }));
        }

        /// <summary>
        /// An equal value makes WPF skip the property callback, so the event is raised explicitly
        /// and listeners still hear of the chart's change.
        /// </summary>
        void OnSelectedAlgorithmsChanged(Object sender, SelectedAlgrithmsChangedEventArgs e)
        {
            Algrithm oldAlgs = SelectedAlgrithms;
            SelectedAlgrithms = _plot1.SelectedAlgrithms;
            if (oldAlgs == SelectedAlgrithms)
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
