/*
 * A data view that plots running parameters from the loaded raw records as time series on four
 * template charts: temperature, humidity, air pressure and energy. It also forwards the base
 * class's loading callbacks to a lidar chart control. OnApplyTemplate finds the template parts,
 * builds seven line graphs with legend items, sets each chart's starting window and axis labels,
 * and then calls OnRawDatasChanged to attach data. The _templated flag carries the required order:
 * OnRawDatasChanged does nothing until the template parts and lines exist. Legend values follow
 * the record selected in the lidar chart through the SelectedData binding.
 */
using System;
using DaldaRen.Controls.WPF;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using System.Windows;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using DaldaRen.Tools;
using System.Windows.Media;
using System.Windows.Data;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using System.Data.Linq;
using System.ComponentModel;

namespace DaldaRen.ElteTor
{
    public class RunningParamsDataView : DataView
    {
        static RunningParamsDataView()
        {
            // Points the default style key at this type, so the template with the PART_ elements
            // comes from the style keyed by RunningParamsDataView.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RunningParamsDataView), new FrameworkPropertyMetadata(typeof(RunningParamsDataView)));
        }

        /// <summary>
        /// Becomes true only after OnApplyTemplate has created the line graphs; OnRawDatasChanged
        /// returns early while it is false, because it dereferences those fields.
        /// </summary>
        private bool _templated = false;

        public override void OnApplyTemplate()
        {
            // In the designer no parts or lines are created, so _templated stays false and data
            // changes are ignored.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            _templated = true;
            _dataChart = Template.FindName("PART_DataChart", this) as LidarDataChartControl;
            // Binds this view's SelectedData to the chart's SelectedRawData, so every legend
            // binding below, which reads SelectedData fields, shows the values of the record
            // picked in the lidar chart.
            this.SetBinding(DataView.SelectedDataProperty, new Binding("SelectedRawData") { Source = _dataChart });
            _temperatureChart = Template.FindName("PART_TemperatureChart", this) as Plotter2DEx;
            _humidityChart = Template.FindName("PART_HumidityChart", this) as Plotter2DEx;
            _atomPressureChart = Template.FindName("PART_AtomPressureChart", this) as Plotter2DEx;
            _energyChart = Template.FindName("PART_EnergyChart", this) as Plotter2DEx;
            // Each line gets a legend item whose Value is bound to one SelectedData field and
            // shown with one decimal and a unit; for example an inner temperature of 23.46 shows
            // as "23.5℃".
            _insideTempLine = new LineGraphEx() { Stroke = new SolidColorBrush(Colors.DarkGreen), StrokeThickness = 1 };
            var legendItem = new ShowValueLengendItem() { DisplayName = "镜筒温度" };
            legendItem.SetBinding(ShowValueLengendItem.ValueProperty, new Binding("SelectedData.InnerTemperature") { Source = this, StringFormat = "{0:F1}℃" });
            NewLegend.SetDescription(_insideTempLine, legendItem);
            _envTempLine = new LineGraphEx() { Stroke = new SolidColorBrush(Colors.Black), StrokeThickness = 1 };
            legendItem = new ShowValueLengendItem() { DisplayName = "环境温度" };
            legendItem.SetBinding(ShowValueLengendItem.ValueProperty, new Binding("SelectedData.Temperature") { Source = this, StringFormat = "{0:F1}℃" });
            NewLegend.SetDescription(_envTempLine, legendItem);
            _laserTempLine = new LineGraphEx() { Stroke = new SolidColorBrush(Colors.OrangeRed), StrokeThickness = 1 };
            legendItem = new ShowValueLengendItem() { DisplayName = "激光器温度" };
            legendItem.SetBinding(ShowValueLengendItem.ValueProperty, new Binding("SelectedData.LaserTemperature") { Source = this, StringFormat = "{0:F1}℃" });
            NewLegend.SetDescription(_laserTempLine, legendItem);
            _insideHumidityLine = new LineGraphEx() { Stroke = new SolidColorBrush(Colors.DarkGreen), StrokeThickness = 1 };
            legendItem = new ShowValueLengendItem() { DisplayName = "镜筒湿度" };
            legendItem.SetBinding(ShowValueLengendItem.ValueProperty, new Binding("SelectedData.InnerHumidity") { Source = this, StringFormat = "{0:F1}%" });
            NewLegend.SetDescription(_insideHumidityLine, legendItem);
            _envHumidityLine = new LineGraphEx() { Stroke = new SolidColorBrush(Colors.Black), StrokeThickness = 1 };
            legendItem = new ShowValueLengendItem() { DisplayName = "环境湿度" };
            legendItem.SetBinding(ShowValueLengendItem.ValueProperty, new Binding("SelectedData.Humidity") { Source = this, StringFormat = "{0:F1}%" });
            NewLegend.SetDescription(_envHumidityLine, legendItem);
            _atomPressureLine = new LineGraphEx() { Stroke = new SolidColorBrush(Colors.Black), StrokeThickness = 1 };
            legendItem = new ShowValueLengendItem() { DisplayName = "大气压" };
            legendItem.SetBinding(ShowValueLengendItem.ValueProperty, new Binding("SelectedData.AtomPressure") { Source = this, StringFormat = "{0:F1}mbar" });
            NewLegend.SetDescription(_atomPressureLine, legendItem);
            _energyLine = new LineGraphEx() { Stroke = new SolidColorBrush(Colors.OrangeRed), StrokeThickness = 1 };
            legendItem = new ShowValueLengendItem() { DisplayName = "激光能量" };
            legendItem.SetBinding(ShowValueLengendItem.ValueProperty, new Binding("SelectedData.Energy") { Source = this, StringFormat = "{0:F1}µJ" });
            NewLegend.SetDescription(_energyLine, legendItem);
            // The same setting is applied to all four chart viewports.
            _temperatureChart.Viewport.ClipToBoundsEnlargeFactor = 1;
            _humidityChart.Viewport.ClipToBoundsEnlargeFactor = 1;
            _atomPressureChart.Viewport.ClipToBoundsEnlargeFactor = 1;
            _energyChart.Viewport.ClipToBoundsEnlargeFactor = 1;
            // DataRect takes x, y, width and height, so the temperature chart keeps its current
            // horizontal window and starts with a vertical range of 0 to 50; axis ticks show one
            // decimal with ℃.
            _temperatureChart.Viewport.Visible = new DataRect(_temperatureChart.Viewport.Visible.XMin, 0, _temperatureChart.Viewport.Visible.Width, 50);
            ((_temperatureChart.MainVerticalAxis) as VerticalAxis).LabelProvider.CustomFormatter = (LabelTickInfo<double> tick) => string.Format("{0:F1}℃", tick.Tick);
            _humidityChart.Restrictions.Add(new VerticalRestriction(0, 100));
            // The humidity window reuses the temperature chart's horizontal start and width, which
            // gives all four charts the same starting time span; the restriction keeps the
            // vertical range within 0 to 100 percent.
            _humidityChart.Viewport.Visible = new DataRect(_temperatureChart.Viewport.Visible.XMin, 0, _temperatureChart.Viewport.Visible.Width, 100);
            ((_humidityChart.MainVerticalAxis) as VerticalAxis).LabelProvider.CustomFormatter = (LabelTickInfo<double> tick) => string.Format("{0:F1}%", tick.Tick);
            // Pressure starts with a vertical window of 0 to 1200 mbar.
            _atomPressureChart.Viewport.Visible = new DataRect(_temperatureChart.Viewport.Visible.XMin, 0, _temperatureChart.Viewport.Visible.Width, 1200);
            ((_atomPressureChart.MainVerticalAxis) as VerticalAxis).LabelProvider.CustomFormatter = (LabelTickInfo<double> tick) => string.Format("{0:F1}mbar", tick.Tick);
            // Energy is restricted to 0 to 100 vertically but starts with a window of only 0 to 30
            // µJ.
            _energyChart.Restrictions.Add(new VerticalRestriction(0, 100));
            _energyChart.Viewport.Visible = new DataRect(_temperatureChart.Viewport.Visible.XMin, 0, _temperatureChart.Viewport.Visible.Width, 30);
            ((_energyChart.MainVerticalAxis) as VerticalAxis).LabelProvider.CustomFormatter = (LabelTickInfo<double> tick) => string.Format("{0:F1}µJ", tick.Tick);
            // Lines are added only after the legends and viewports are set up: three on the
            // temperature chart, two on humidity, one each on pressure and energy.
            _temperatureChart.Children.Add(_insideTempLine);
            _temperatureChart.Children.Add(_envTempLine);
            _temperatureChart.Children.Add(_laserTempLine);
            _humidityChart.Children.Add(_insideHumidityLine);
            _humidityChart.Children.Add(_envHumidityLine);
            _atomPressureChart.Children.Add(_atomPressureLine);
            _energyChart.Children.Add(_energyLine);
            // Now that _templated is true, this plots any raw data set before the template was
            // applied; each chart is loaded afterwards.
            OnRawDatasChanged();
            _temperatureChart.PerformLoad();
            _humidityChart.PerformLoad();
            _atomPressureChart.PerformLoad();
            _energyChart.PerformLoad();
        }

        LidarDataChartControl _dataChart;

        Plotter2DEx _temperatureChart;
        Plotter2DEx _humidityChart;
        Plotter2DEx _atomPressureChart;
        Plotter2DEx _energyChart;

        LineGraphEx _insideTempLine;
        LineGraphEx _envTempLine;
        LineGraphEx _laserTempLine;

        LineGraphEx _insideHumidityLine;
        LineGraphEx _envHumidityLine;

        LineGraphEx _atomPressureLine;

        LineGraphEx _energyLine;

        /// <summary>
        /// Rebuilds every line's data source from RawDatas; it is called after template setup and
        /// presumably by the base class when the data changes.
        /// </summary>
        public override void OnRawDatasChanged()
        {
            if (!_templated) return;
            // All seven sources are cleared first, so when RawDatas becomes null or empty the
            // charts show nothing rather than the previous data.
            _insideTempLine.DataSource = null;
            _envTempLine.DataSource = null;
            _laserTempLine.DataSource = null;
            _insideHumidityLine.DataSource = null;
            _envHumidityLine.DataSource = null;
            _atomPressureLine.DataSource = null;
            _energyLine.DataSource = null;
            if (RawDatas != null && RawDatas.Collection.Count > 0)
            {
                // Each line gets its own data source over the same RawDatas collection; X comes
                // from the acquisition time through Helper.ToPlotValue and Y from one field of the
                // record.
                _insideTempLine.DataSource = new ObservableDataSource<LidarRawData>(RawDatas.Collection);
                ((_insideTempLine.DataSource as ObservableDataSource<LidarRawData>)).SetXYMapping(
                    (LidarRawData dt) => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt), dt.InnerTemperature));
                _envTempLine.DataSource = new ObservableDataSource<LidarRawData>(RawDatas.Collection);
                ((_envTempLine.DataSource as ObservableDataSource<LidarRawData>)).SetXYMapping(
                    (LidarRawData dt) => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt), dt.Temperature));
                _laserTempLine.DataSource = new ObservableDataSource<LidarRawData>(RawDatas.Collection);
                ((_laserTempLine.DataSource as ObservableDataSource<LidarRawData>)).SetXYMapping(
                    (LidarRawData dt) => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt), dt.LaserTemperature));
                _insideHumidityLine.DataSource = new ObservableDataSource<LidarRawData>(RawDatas.Collection);
                ((_insideHumidityLine.DataSource as ObservableDataSource<LidarRawData>)).SetXYMapping(
                    (LidarRawData dt) => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt), dt.InnerHumidity));
                _envHumidityLine.DataSource = new ObservableDataSource<LidarRawData>(RawDatas.Collection);
                ((_envHumidityLine.DataSource as ObservableDataSource<LidarRawData>)).SetXYMapping(
                    (LidarRawData dt) => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt), dt.Humidity));
                _atomPressureLine.DataSource = new ObservableDataSource<LidarRawData>(RawDatas.Collection);
                ((_atomPressureLine.DataSource as ObservableDataSource<LidarRawData>)).SetXYMapping(
                    (LidarRawData dt) => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt), dt.AtomPressure));
                // Energy is multiplied by EnergyFactor before plotting; with a factor of 1000, a
                // stored value of 0.012 plots at 12.
                _energyLine.DataSource = new ObservableDataSource<LidarRawData>(RawDatas.Collection);
                ((_energyLine.DataSource as ObservableDataSource<LidarRawData>)).SetXYMapping(
                    (LidarRawData dt) => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt), dt.Energy * EnergyFactor));
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour; legend updates come from the SelectedData bindings.
        /// </summary>
        protected override void OnSelectedDataChanged(LidarRawData preSelected, LidarRawData newSelected)
        {
            base.OnSelectedDataChanged(preSelected, newSelected);
        }

        /// <summary>
        /// The base class may call this off the UI thread, so the call is marshalled with
        /// Dispatcher.Invoke, which blocks until it has run; _dataChart is null before the template
        /// is applied or in the designer, and then the call is skipped.
        /// </summary>
        protected override void OnLoadDataEnd()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_dataChart != null) _dataChart.OnEndLoading();
            }), null); 
        }

        /// <summary>
        /// Loading progress is not shown by this view.
        /// </summary>
        protected override void OnLoadingProgressChanged(int progress)
        {

        }

        /// <summary>
        /// Tells the lidar chart that raw data loading has started, on the UI thread and only when
        /// the chart part exists.
        /// </summary>
        protected override void OnLoadDataBegin()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_dataChart != null) _dataChart.OnLoading();
            }), null);
        }


        /// <summary>
        /// Hands each computed record to the lidar chart on the UI thread: its algorithm, time,
        /// binary payload, pitch, heading and resolution.
        /// </summary>
        protected override void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, Double pitch, Double heading, Double resolution)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_dataChart != null) _dataChart.AddData(algrithm, dt, data, pitch, heading, resolution);
            }), null);
        }

        /// <summary>
        /// Marks the start of the computed-data batch that the following OnCaculatedDataLoaded
        /// calls fill.
        /// </summary>
        protected override void OnLoadingCaculatedDataBegin()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_dataChart != null) _dataChart.OnLoadingCaculatedDataBegin();
            }), null);
        }

        /// <summary>
        /// Marks the end of that batch in the lidar chart, again on the UI thread.
        /// </summary>
        protected override void OnLoadingCaculatedDataEnd()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_dataChart != null) _dataChart.OnLoadingCaculatedDataEnd();
            }), null);
        }
    }
}
