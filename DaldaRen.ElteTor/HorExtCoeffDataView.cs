/*
 * Connects the base data view's loading callbacks to two template charts. Whenever either chart's
 * algorithm selection changes, the view's SelectedAlgrithms is recomputed as the bitwise union of
 * both charts' selections. Load begin and end notifications, and each calculated record, are run
 * on the UI thread through Dispatcher.Invoke and passed to whichever charts exist. A record goes
 * only to a chart whose selection contains its algorithm.
 */
using System;
using DaldaRen.Controls.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DaldaRen.Tools;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using System.Data.Linq;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// OnApplyTemplate looks these parts up by name. A missing part, or one of another type,
    /// becomes null through the as cast, and every later use checks for null, so the view can run
    /// with one chart or none.
    /// </summary>
    [TemplatePart(Name = "PART_CurvePlot", Type = typeof(LidarDataChartControl))]
    [TemplatePart(Name = "PART_PlotHorExtCoeff", Type = typeof(LidarDataChartControl))]
    public class HorExtCoeffDataView:DataView
    {
        private LidarDataChartControl _plotCurve;
        private LidarDataChartControl _plotHorExtCoeff;

        static HorExtCoeffDataView()
        {
           DefaultStyleKeyProperty.OverrideMetadata(typeof(HorExtCoeffDataView), new FrameworkPropertyMetadata(typeof(HorExtCoeffDataView)));
        }

        public override void OnApplyTemplate()
        {
            // In the designer the charts are never looked up or hooked, so they stay null and
            // every load callback below does nothing.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            _plotCurve = Template.FindName("PART_CurvePlot", this) as LidarDataChartControl;
            _plotHorExtCoeff = Template.FindName("PART_PlotHorExtCoeff", this) as LidarDataChartControl;
            if (_plotCurve != null) _plotCurve.SelectedAlgorithmsChanged += OnSelectedAlgorithmsChanged;
            if (_plotHorExtCoeff != null) _plotHorExtCoeff.SelectedAlgorithmsChanged += OnSelectedAlgorithmsChanged;
            // Runs once with a null argument so SelectedAlgrithms matches the charts' starting
            // selections before any change event fires.
            OnSelectedAlgorithmsChanged(this, null);
        }

        /// <summary>
        /// The view requests what either chart shows.
        /// </summary>
        void OnSelectedAlgorithmsChanged(object sender, SelectedAlgrithmsChangedEventArgs e)
        {
            // A missing chart contributes Algrithm.None, so the union is the other chart's flags,
            // or None when both are missing.
            SelectedAlgrithms = (_plotCurve != null ? _plotCurve.SelectedAlgrithms : Algrithm.None)
                | (_plotHorExtCoeff != null ? _plotHorExtCoeff.SelectedAlgrithms : Algrithm.None);
        }

        public override void OnRawDatasChanged()
        {

        }
        protected override void OnLoadingProgressChanged(int progress)
        {
            /*From DataView*/
        }

        protected override void OnLoadDataBegin()
        {
            // Invoke runs the delegate on the thread that owns the charts and blocks the caller
            // until both have been notified.
            this.Dispatcher.Invoke(
                (Action)delegate()
                {
                    if (_plotCurve != null) _plotCurve.OnLoading();
                    if (_plotHorExtCoeff != null) _plotHorExtCoeff.OnLoading();
                });
        }

        protected override void OnLoadDataEnd()
        {
            this.Dispatcher.Invoke((Action)delegate()
            {
                if (_plotCurve != null) _plotCurve.OnEndLoading();
                if (_plotHorExtCoeff != null) _plotHorExtCoeff.OnEndLoading();
            });
        }

        protected override void OnLoadingCaculatedDataBegin()
        {
            this.Dispatcher.Invoke(
                (Action)delegate()
                {
                    if (_plotCurve != null) _plotCurve.OnLoadingCaculatedDataBegin();
                    if (_plotHorExtCoeff != null) _plotHorExtCoeff.OnLoadingCaculatedDataBegin();
                });
        }

        protected override void OnLoadingCaculatedDataEnd()
        {
            this.Dispatcher.Invoke(
                (Action)delegate()
                {
                    if (_plotCurve != null) _plotCurve.OnLoadingCaculatedDataEnd();
                    if (_plotHorExtCoeff != null) { _plotHorExtCoeff.OnLoadingCaculatedDataEnd(); }
                });
        }

        protected override void OnCaculatedDataLoaded(Algrithm algrithm,
            System.DateTime dt, Binary data,
            double pitch, double heading, double resolution)
        {
            this.Dispatcher.Invoke(
              (Action)delegate()
              {
                  // Example: if the curve chart selects A|B and the other chart selects only B, a
                  // B record is added to both charts, an A record only to the curve chart, and a
                  // record neither chart selects is dropped.
                  if (_plotCurve != null && (_plotCurve.SelectedAlgrithms & algrithm) != 0)
                  {
                      _plotCurve.AddData(algrithm, dt, data, pitch, heading,resolution);
                  }
                  if (_plotHorExtCoeff != null && (_plotHorExtCoeff.SelectedAlgrithms & algrithm) != 0)
                      _plotHorExtCoeff.AddData(algrithm, dt, data, pitch, heading,resolution);
              });

        }


    }
}
