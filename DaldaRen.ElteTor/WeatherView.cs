/*
 * A WPF control, derived from DataView, that shows a lidar data chart next to five weather charts.
 * The weather charts show ambient and dew-point temperature, humidity, pressure, wind speed and
 * rain rate, each plotted against acquisition time. OnApplyTemplate finds the template parts and
 * builds six line graphs whose legend items show the matching field of SelectedData. It then sets
 * axis ranges and label formats and calls OnRawDatasChanged, which points every line at the shared
 * RawDatas collection. Loading callbacks from the base class run on the UI thread through
 * Dispatcher.Invoke and are passed to the data chart when it exists.
 */
namespace DaldaRen.ElteTor {
	using System;
	using System.Collections.ObjectModel;
	using System.Data;
	using System.Data.Linq;
	using System.IO.IsolatedStorage;
	using System.Windows;
	using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
	using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
	using DaldaRen.Tools;
	using DaldaRen.Controls.WPF;

	/// <summary>
	/// The theme style chosen by the static constructor must supply a template with the PART_ names
	/// used in OnApplyTemplate.
	/// </summary>
	public class WeatherView : DataView
	{
		#region private fields

		/// <summary>
		/// Stays false until OnApplyTemplate gets past the design-mode check; OnRawDatasChanged
		/// returns early while it is false, because the line graph fields are still null then.
		/// </summary>
		private bool _templated = false;
		/// <summary>
		/// Filled with an "as" cast, so it is null when the template has no matching part; every
		/// loading callback checks for that.
		/// </summary>
		private LidarDataChartControl _dataChart;
		/// <summary>
		/// These chart fields are used without null checks in OnApplyTemplate, so the template must
		/// provide each part with the exact type of its field.
		/// </summary>
		private DaldaRen.Controls.WPF.Plotter2DEx _temperatureChart;
		private Microsoft.Research.DynamicDataDisplay.InjectedPlotter _humidityChart;
		private DaldaRen.Controls.WPF.Plotter2DEx _baroChart;
		private DaldaRen.Controls.WPF.Plotter2DEx _windChart;
		private DaldaRen.Controls.WPF.Plotter2DEx _rainChart;

		/// <summary>
		/// Each graph is one series, created once in OnApplyTemplate; OnRawDatasChanged only swaps
		/// its DataSource.
		/// </summary>
		private DaldaRen.Controls.WPF.LineGraphEx _dewPointTempLine, _envTempLine,
			_envHumidityLine, _baroLine, _windSpeedLine, _rainLine;

		#endregion

		/// <summary>
		/// Overriding the default style key makes WPF look up the style keyed by WeatherView rather
		/// than the one inherited from DataView.
		/// </summary>
		static WeatherView()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(WeatherView),
				new FrameworkPropertyMetadata(typeof(WeatherView)));
		}

		/// <summary>
		/// Order matters here: parts are found, lines are built and added to charts, and only then
		/// is data attached and the charts loaded.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Returning here leaves _templated false, so a designer never reaches the chart setup
			// or data binding.
			if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;

			this._templated = true;
			this._dataChart =
				base.Template.FindName("PART_DataChart", this) as LidarDataChartControl;
			// Whatever the data chart exposes as SelectedRawData becomes this view's SelectedData,
			// which feeds every legend value bound below.
			this.SetBinding(
				DataView.SelectedDataProperty,
				new System.Windows.Data.Binding("SelectedRawData") { Source = _dataChart });

			this._temperatureChart = base.Template.FindName("PART_TemperatureChart", this) as DaldaRen.Controls.WPF.Plotter2DEx;
			this._humidityChart = base.Template.FindName("PART_HumidityChart", this) as Microsoft.Research.DynamicDataDisplay.InjectedPlotter;
			this._baroChart = base.Template.FindName("PART_BaroChart", this) as DaldaRen.Controls.WPF.Plotter2DEx;
			this._windChart = base.Template.FindName("PART_WindChart", this) as DaldaRen.Controls.WPF.Plotter2DEx;
			this._rainChart = base.Template.FindName("PART_RainChart", this) as DaldaRen.Controls.WPF.Plotter2DEx;

			this._envTempLine = new DaldaRen.Controls.WPF.LineGraphEx() { Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), StrokeThickness = 1 };
			// The legend item's Value follows SelectedData.Temperature with one decimal, e.g.
			// 23.456 shows as "23.5℃"; the other five legend items repeat this with their own
			// field and unit.
			var description = new DaldaRen.Controls.WPF.ShowValueLengendItem() { DisplayName = "环境温度" };
			description.SetBinding(ShowValueLengendItem.ValueProperty, new System.Windows.Data.Binding("SelectedData.Temperature") { Source = this, StringFormat = "{0:F1}℃" });
			global::Microsoft.Research.DynamicDataDisplay.Charts.NewLegend.SetDescription(this._envTempLine, description);

			this._dewPointTempLine = new DaldaRen.Controls.WPF.LineGraphEx() { Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.OrangeRed), StrokeThickness = 1.0 };
			description = new DaldaRen.Controls.WPF.ShowValueLengendItem() { DisplayName = "露点温度" };
			description.SetBinding(ShowValueLengendItem.ValueProperty, new System.Windows.Data.Binding("SelectedData.DewPoint") { Source = this, StringFormat = "{0:F1}℃" });
			global::Microsoft.Research.DynamicDataDisplay.Charts.NewLegend.SetDescription(this._dewPointTempLine, description);

			this._envHumidityLine = new DaldaRen.Controls.WPF.LineGraphEx() { Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), StrokeThickness = 1.0 };
			description = new DaldaRen.Controls.WPF.ShowValueLengendItem() { DisplayName = "环境湿度" };
			description.SetBinding(ShowValueLengendItem.ValueProperty, new System.Windows.Data.Binding("SelectedData.Humidity") { Source = this, StringFormat = "{0:F1}%" });
			global::Microsoft.Research.DynamicDataDisplay.Charts.NewLegend.SetDescription(this._envHumidityLine, description);

			this._rainLine = new DaldaRen.Controls.WPF.LineGraphEx() { Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.OrangeRed), StrokeThickness = 1.0 };
			description = new DaldaRen.Controls.WPF.ShowValueLengendItem() { DisplayName = "雨量" };
			description.SetBinding(ShowValueLengendItem.ValueProperty, new System.Windows.Data.Binding("SelectedData.RainRate") { Source = this, StringFormat = "{0:F1}mm/hr" });
			global::Microsoft.Research.DynamicDataDisplay.Charts.NewLegend.SetDescription(this._rainLine, description);

			this._baroLine = new DaldaRen.Controls.WPF.LineGraphEx() { Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), StrokeThickness = 1.0 };
			description = new DaldaRen.Controls.WPF.ShowValueLengendItem() { DisplayName = "大气压" };
			description.SetBinding(ShowValueLengendItem.ValueProperty, new System.Windows.Data.Binding("SelectedData.AtomPressure") { Source = this, StringFormat = "{0:F1}hPa" });
			global::Microsoft.Research.DynamicDataDisplay.Charts.NewLegend.SetDescription(this._baroLine, description);

			this._windSpeedLine = new DaldaRen.Controls.WPF.LineGraphEx() { Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.OrangeRed), StrokeThickness = 1.0 };
			description = new DaldaRen.Controls.WPF.ShowValueLengendItem() { DisplayName = "风速" };
			description.SetBinding(ShowValueLengendItem.ValueProperty, new System.Windows.Data.Binding("SelectedData.WindSpeed") { Source = this, StringFormat = "{0:F1}KPH" });
			global::Microsoft.Research.DynamicDataDisplay.Charts.NewLegend.SetDescription(this._windSpeedLine, description);

			// Only these four viewports get an enlarge factor of 1.0; the rain chart keeps
			// whatever its own settings give.
			this._temperatureChart.Viewport.ClipToBoundsEnlargeFactor = 1.0;
			this._humidityChart.Viewport.ClipToBoundsEnlargeFactor = 1.0;
			this._baroChart.Viewport.ClipToBoundsEnlargeFactor = 1.0;
			this._windChart.Viewport.ClipToBoundsEnlargeFactor = 1.0;

			// DataRect takes (xMin, yMin, width, height), so this keeps the current time span and
			// shows 0 to 50 on the Y axis.
			this._temperatureChart.Viewport.Visible = new global::Microsoft.Research.DynamicDataDisplay.DataRect(this._temperatureChart.Viewport.Visible.XMin, 0, this._temperatureChart.Viewport.Visible.Width, 50);
			((global::Microsoft.Research.DynamicDataDisplay.Charts.VerticalAxis)this._temperatureChart.MainVerticalAxis).LabelProvider.CustomFormatter = (tick => string.Format("{0:F1}℃", tick.Tick));
			// The restriction holds humidity at 0 to 100; the visible rect reuses the temperature
			// chart's X range so the two time axes start aligned.
			this._humidityChart.Restrictions.Add(new DaldaRen.Controls.WPF.FixedVerticalRangeRestriction(0, 100));
			this._humidityChart.Viewport.Visible = new global::Microsoft.Research.DynamicDataDisplay.DataRect(this._temperatureChart.Viewport.Visible.XMin, 0, this._temperatureChart.Viewport.Visible.Width, 100);
			((global::Microsoft.Research.DynamicDataDisplay.Charts.VerticalAxis)this._humidityChart.MainVerticalAxis).LabelProvider.CustomFormatter = (tick => string.Format("{0:F1}%", tick.Tick));
			((global::Microsoft.Research.DynamicDataDisplay.Charts.VerticalAxis)this._rainChart.MainVerticalAxis).LabelProvider.CustomFormatter = (tick => string.Format("{0:F1}mm/hr", tick.Tick));
			// Pressure starts at 0 to 1200 hPa and wind speed at 0 to 20; the rain chart gets no
			// starting rect and only a label format.
			this._baroChart.Viewport.Visible = new global::Microsoft.Research.DynamicDataDisplay.DataRect(this._temperatureChart.Viewport.Visible.XMin, 0, this._temperatureChart.Viewport.Visible.Width, 1200);
			((global::Microsoft.Research.DynamicDataDisplay.Charts.VerticalAxis)this._baroChart.MainVerticalAxis).LabelProvider.CustomFormatter = (tick => string.Format("{0:F1}hPa", tick.Tick));
			this._windChart.Viewport.Visible = new global::Microsoft.Research.DynamicDataDisplay.DataRect(this._temperatureChart.Viewport.Visible.XMin, 0, this._temperatureChart.Viewport.Visible.Width, 20);
			((global::Microsoft.Research.DynamicDataDisplay.Charts.VerticalAxis)this._windChart.MainVerticalAxis).LabelProvider.CustomFormatter = (tick => string.Format("{0:F1}km/h", tick.Tick));

			// The temperature chart holds two lines, ambient and dew point; each other chart holds
			// one.
			this._temperatureChart.Children.Add(this._envTempLine);
			this._temperatureChart.Children.Add(this._dewPointTempLine);
			this._humidityChart.Children.Add(this._envHumidityLine);
			this._baroChart.Children.Add(this._baroLine);
			this._windChart.Children.Add(this._windSpeedLine);
			this._rainChart.Children.Add(this._rainLine);

			// Data may have arrived before the template existed, when OnRawDatasChanged returned
			// early, so it is attached now. PerformLoad is called on the four Plotter2DEx charts
			// only; the humidity chart is a different plotter type.
			this.OnRawDatasChanged();
			this._temperatureChart.PerformLoad();
			this._baroChart.PerformLoad();
			this._windChart.PerformLoad();
			this._rainChart.PerformLoad();
		}

		/// <summary>
		/// Rebuilds all six data sources from RawDatas; it does nothing before the template is
		/// applied.
		/// </summary>
		public override void  OnRawDatasChanged()
		{
 			 if (!this._templated) return;

            // All sources are cleared first, so a null or empty RawDatas leaves the charts blank
            // instead of showing the previous data.
            this._envTempLine.DataSource = null;
            this._dewPointTempLine.DataSource = null;
            this._envHumidityLine.DataSource = null;
            this._baroLine.DataSource = null;
            this._windSpeedLine.DataSource = null;
            this._rainLine.DataSource = null;
		    // With zero samples no source is created; each line's DataSource stays null.
		    if (this.RawDatas != null && this.RawDatas.Collection.Count != 0)
		    {
                // All six sources wrap the same RawDatas.Collection, so each line reads one shared
                // list of samples and differs only in which field it maps to Y.
                this._envTempLine.DataSource = new global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>(this.RawDatas.Collection);
                ((global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>)this._envTempLine.DataSource)
                    .SetXYMapping(dt => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt),
                                                                 float.IsNaN(dt.Temperature) ? double.NaN : dt.Temperature));
                // Same mapping as above: X is AcquiredAt converted by Helper.ToPlotValue, Y is the
                // dew point, and a NaN reading becomes double.NaN.
                this._dewPointTempLine.DataSource = new global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>(this.RawDatas.Collection);
                ((global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>)this._dewPointTempLine.DataSource)
                    .SetXYMapping(dt => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt),
                                                                 float.IsNaN(dt.DewPoint) ? double.NaN : dt.DewPoint));
                // Humidity series; its Y values sit inside the chart's fixed range of 0 to 100.
                this._envHumidityLine.DataSource = new global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>(this.RawDatas.Collection);
                ((global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>)this._envHumidityLine.DataSource)
                    .SetXYMapping(dt => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt),
                                                                 float.IsNaN(dt.Humidity) ? double.NaN : dt.Humidity));
                // The rain series has no starting visible rect.
                this._rainLine.DataSource = new global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>(this.RawDatas.Collection);
                ((global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>)this._rainLine.DataSource)
                  .SetXYMapping(dt => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt),
                                                              float.IsNaN(dt.RainRate) ? double.NaN : dt.RainRate));
                // Pressure series; its chart starts at 0 to 1200 hPa.
                this._baroLine.DataSource = new global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>(this.RawDatas.Collection);
                ((global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>)this._baroLine.DataSource)
                    .SetXYMapping(dt => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt),
                                                                 float.IsNaN(dt.AtomPressure) ? double.NaN : dt.AtomPressure));
                // Wind speed series; its legend shows "KPH" while its axis labels show "km/h".
                this._windSpeedLine.DataSource = new global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>(this.RawDatas.Collection);
                ((global::Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<LidarRawData>)this._windSpeedLine.DataSource)
                    .SetXYMapping(dt => new System.Windows.Point(Helper.ToPlotValue(dt.AcquiredAt),
                                                                 float.IsNaN(dt.WindSpeed) ? double.NaN : dt.WindSpeed));
            }

		}

		/// <summary>
		/// Only the base behavior runs here; the legend values update through their bindings to
		/// SelectedData.
		/// </summary>
		protected override void OnSelectedDataChanged(LidarRawData preSelected, LidarRawData newSelected)
		{
			base.OnSelectedDataChanged(preSelected, newSelected);
		}

		/// <summary>
		/// Dispatcher.Invoke is synchronous, so the loading thread waits until the UI thread has
		/// told the data chart that loading ended.
		/// </summary>
		protected override void OnLoadDataEnd()
		{
			this.Dispatcher.Invoke(new Action(() => { if (this._dataChart != null) this._dataChart.OnEndLoading(); }));
		}

		/// <summary>
		/// Progress values are ignored; this view shows no progress.
		/// </summary>
		protected override void OnLoadingProgressChanged(int progress)
		{
		}

		/// <summary>
		/// Tells the data chart that loading has started, on the UI thread; nothing happens if
		/// there is no data chart part.
		/// </summary>
		protected override void OnLoadDataBegin()
		{
			this.Dispatcher.Invoke(new Action(() => { if (this._dataChart != null) this._dataChart.OnLoading(); }));
		}

		/// <summary>
		/// Each computed frame goes to the data chart with its time, binary payload, pitch, heading
		/// and resolution; the caller blocks until the UI thread has added it.
		/// </summary>
		protected override void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, double pitch, double heading, double resolution)
		{
			this.Dispatcher.Invoke(new Action(() => { if (this._dataChart != null) this._dataChart.AddData(algrithm, dt, data, pitch, heading, resolution); }));
		}

		/// <summary>
		/// Marks the start of a run of OnCaculatedDataLoaded calls on the data chart.
		/// </summary>
		protected override void OnLoadingCaculatedDataBegin()
		{
			this.Dispatcher.Invoke(new Action(() => { if (this._dataChart != null) this._dataChart.OnLoadingCaculatedDataBegin(); }));
		}

		/// <summary>
		/// Marks the end of that run; as with the other callbacks, it is skipped when the data
		/// chart is null.
		/// </summary>
		protected override void OnLoadingCaculatedDataEnd()
		{
			this.Dispatcher.Invoke(new Action(() => { if (this._dataChart != null) this._dataChart.OnLoadingCaculatedDataEnd(); }));
		}
	}
}
