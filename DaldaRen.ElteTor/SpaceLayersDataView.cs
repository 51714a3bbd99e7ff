/*
 * Lidar view with one chart, the template part PART_SpatialDataPlot, which shows a horizontal
 * cursor and receives every calculated result the loader delivers. The algorithm selection is
 * copied from the chart once, when the template is applied; no handler here follows later chart
 * changes. Loader hooks run on the UI thread through Dispatcher.Invoke and are skipped while the
 * chart has not been found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using System.Data.Linq;
using PMTracer;
using System.ComponentModel;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace DaldaRen.ElteTor
{
    [TemplatePart(Name = "PART_SpatialDataPlot", Type = typeof(LidarDataChartControl))]
    public class SpaceLayersDataView : DataView
    {
        LidarDataChartControl _spatialDataPlot;

        static SpaceLayersDataView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SpaceLayersDataView), new FrameworkPropertyMetadata(typeof(SpaceLayersDataView)));
        }

        public override void OnApplyTemplate()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // The part must resolve to a LidarDataChartControl, as it is used right after the
            // as-cast; design mode skips this setup.
            _spatialDataPlot = Template.FindName("PART_SpatialDataPlot", this) as LidarDataChartControl;
            _spatialDataPlot.MainPlot.HorizontalCursorVisibility = Visibility.Visible;
            _spatialDataPlot.MainPlot.HorizontalCursorValue = 100;

            // Taken once here; the value stays as set unless something else writes
            // SelectedAlgrithms.
            SelectedAlgrithms = _spatialDataPlot.SelectedAlgrithms;
        }

        public override void OnRawDatasChanged()
        {
        }

        protected override void OnLoadDataEnd()
        {
            Dispatcher.Invoke(new Action(() => { 
                if (_spatialDataPlot != null)
                    _spatialDataPlot.OnEndLoading(); 
            }));
        }

        protected override void OnLoadingProgressChanged(int progress)
        {
        }

        protected override void OnLoadDataBegin()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_spatialDataPlot != null)
                    _spatialDataPlot.OnLoading(); 
            }));
        }

       
        /// <summary>
        /// Unlike the other views, results are not filtered by the chart's selection; the algorithm
        /// tag travels with each result to AddData.
        /// </summary>
        protected override void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, double pitch, double heading,double resolution)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_spatialDataPlot != null)
                    _spatialDataPlot.AddData(algrithm, dt, data, pitch, heading,resolution);
            }));
        }

        protected override void OnLoadingCaculatedDataBegin()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_spatialDataPlot != null)
                    _spatialDataPlot.OnLoadingCaculatedDataBegin();
            }));
        }

        protected override void OnLoadingCaculatedDataEnd()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_spatialDataPlot != null)
                    _spatialDataPlot.OnLoadingCaculatedDataEnd();
            }));
        }
    }
}
