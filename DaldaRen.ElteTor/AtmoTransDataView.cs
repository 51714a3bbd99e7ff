/*
 * Looks up two lidar chart parts in the control template, binds their x-axis origin, plot width
 * and vertical cursor value to each other two-way, and passes loading notifications and calculated
 * data to them on the UI thread. The view's selected algorithms are the first chart's selection
 * plus AtmoTransmittance. Calculated data reaches a chart only when that chart's own selection
 * includes the data's algorithm flag.
 */
namespace DaldaRen.ElteTor
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using DaldaRen.Controls.WPF;
	using DaldaRen.Tools;

	[TemplatePart(Name = "PART_Plot1", Type = typeof(LidarDataChartControl))]
	[TemplatePart(Name = "PART_PlotAtmoTrans", Type = typeof(LidarDataChartControl))]
	public class AtmoTransDataView : DataView
	{
		private LidarDataChartControl _plot1;
		private LidarDataChartControl _plotAtmoTrans;

		static AtmoTransDataView()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AtmoTransDataView),
				new FrameworkPropertyMetadata(typeof(AtmoTransDataView)));
		}

		public override void OnApplyTemplate()
		{
			// Returning here leaves both chart fields null, which the null checks in the loading
			// handlers tolerate.
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			
			// `as` yields null if a part is missing or of another type, and the bindings below
			// would then throw.
			this._plot1 = Template.FindName("PART_Plot1", this) as LidarDataChartControl;
			this._plotAtmoTrans = Template.FindName("PART_PlotAtmoTrans", this) as LidarDataChartControl;

			//将两个2d图的x轴宽度、起始位置、和竖线的位置同步
			this._plot1.MainPlot.SetBinding(Plotter2DEx.PlotOriginXProperty,new Binding("PlotOriginX")
					{
						Source = this._plotAtmoTrans.MainPlot,
						Mode = BindingMode.TwoWay
					});

			this._plot1.MainPlot.SetBinding(Plotter2DEx.PlotWidthProperty, new Binding("PlotWidth")
					{
						Source = this._plotAtmoTrans.MainPlot,
						Mode = BindingMode.TwoWay
					});

			//同步竖线绘制的衰减点
			this._plot1.MainPlot.SetBinding(Plotter2DEx.VerticalCursorValueProperty, new Binding("VerticalCursorValue")
				{
					Source = this._plotAtmoTrans.MainPlot,
					Mode = BindingMode.TwoWay
				});

			this._plot1.SelectedAlgorithmsChanged += this.OnSelectedAlgorithmsChanged;

			// Example: if the first chart selects only flag A, the view's selection becomes A |
			// AtmoTransmittance.
			this.SelectedAlgrithms = this._plot1.SelectedAlgrithms | Algrithm.AtmoTransmittance;
		}

		public override void OnRawDatasChanged()
		{
			
		}

		protected override void OnLoadingProgressChanged(int progress)
		{
			
		}

		protected override void OnLoadDataBegin()
		{
			// Invoke runs the action on the control's dispatcher thread and blocks the caller
			// until it finishes.
			this.Dispatcher.Invoke(new Action(() =>
				{
					if (this._plot1 != null)
					{
						this._plot1.OnLoading();
					}

					if (this._plotAtmoTrans != null)
					{
						this._plotAtmoTrans.OnLoading();
					}
				}));
		}

		protected override void OnLoadDataEnd()
		{
			this.Dispatcher.Invoke(new Action(() =>
				{
					if (this._plot1 != null)
					{
						this._plot1.OnEndLoading();
					}

					if (this._plotAtmoTrans != null)
					{
						this._plotAtmoTrans.OnEndLoading();
					}
				}));
		}
		protected override void OnLoadingCaculatedDataBegin()
		{
			this.Dispatcher.Invoke(new Action(() =>
			  {
				  if (this._plot1 != null)
				  {
					  this._plot1.OnLoadingCaculatedDataBegin();
				  }

				  if (this._plotAtmoTrans != null)
				  {
					  this._plotAtmoTrans.OnLoadingCaculatedDataBegin();
				  }
			  }));
		}

		protected override void OnLoadingCaculatedDataEnd()
		{
			this.Dispatcher.Invoke(new Action(() =>
			  {
				  if (this._plot1 != null)
				  {
					  this._plot1.OnLoadingCaculatedDataEnd();
				  }

				  if (this._plotAtmoTrans != null)
				  {
					  this._plotAtmoTrans.OnLoadingCaculatedDataEnd();
				  }
			  }));
		}


		protected override void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, double pitch, double heading, double resolution)
		{
			this.Dispatcher.Invoke(new Action(() =>
			  {
				  // This is a bitwise flag test. An AtmoTransmittance result skips the first chart
				  // unless that chart's own selection also has the flag.
				  if (this._plot1 != null && (this._plot1.SelectedAlgrithms & algrithm) != 0)
				  {
					  this._plot1.AddData(algrithm, dt, data, pitch, heading, resolution);
				  }

				  if (this._plotAtmoTrans != null && (this._plotAtmoTrans.SelectedAlgrithms & algrithm) != 0)
				  {
					  this._plotAtmoTrans.AddData(algrithm, dt, data, pitch, heading, resolution);
				  }
			  }));
		}

		private void OnSelectedAlgorithmsChanged(object sender, SelectedAlgrithmsChangedEventArgs e)
		{
			Algrithm oldAlgrithm = this.SelectedAlgrithms;
			this.SelectedAlgrithms = this._plot1.SelectedAlgrithms | Algrithm.AtmoTransmittance;

			// The view notifies listeners only on a real change. For example, toggling
			// AtmoTransmittance on the first chart leaves the union unchanged, so no notification
			// is sent.
			if (oldAlgrithm != this.SelectedAlgrithms)
			{
				this.NotifySelectedAlgrithmsChanged();
			}
		}
	}
}
