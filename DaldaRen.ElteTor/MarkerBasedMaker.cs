/*
 * Plots one algorithm's values against time on a lidar chart and shows, in the legend, the value
 * nearest a vertical cursor. The constructor builds the line, its empty point source and its
 * legend entry. MakeGraph attaches the line and the cursor handler, and RemoveGraph detaches both.
 * Every data method casts the same source to an observable point collection.
 */
using System;
using System.Data.Linq;
using System.Windows.Media;
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace DaldaRen.ElteTor
{
	public class MarkerBasedMaker : AlgrithmGraphMakerImp
	{
		private PointBasedSqareGraph _line;
		private Color _color;
		private double _thickness;
		private string _stringFormat;

		public MarkerBasedMaker(Algrithm algrithm, Color color, double thickness, string stringFormat)
            : base(algrithm)
		{
			_color = color;
			_thickness = thickness;
			_line = new PointBasedSqareGraph { LinePen = new System.Windows.Media.Pen(new SolidColorBrush(color), thickness) };
			_line.DataSource = new ObservableDataSource<System.Windows.Point>();
			_stringFormat = stringFormat;
			var desc = new ShowValueLengendItem { DisplayName = AlgrithmNameConverter.GetAlgrithmStringName(AlgrithmMethod) };
			NewLegend.SetDescription(_line, desc);
			// Z-index 9 draws the line above chart children with a lower z-index.
			System.Windows.Controls.Panel.SetZIndex(_line, 9);
		}

		public override void MakeGraph(LidarDataChartControl dataChart)
		{
			// The check keeps repeated MakeGraph calls from adding the line twice or subscribing
			// the cursor handler twice.
			if (!dataChart.plot.Children.Contains(_line))
			{
				dataChart.plot.VerticalCursor.ValueChanged += VerticalCursor_ValueChanged;
				dataChart.plot.Children.Add(_line);
			}
		}

		public override void RemoveGraph(LidarDataChartControl dataChart)
		{
			dataChart.plot.Children.Remove(_line);
			dataChart.plot.VerticalCursor.ValueChanged -= VerticalCursor_ValueChanged;
		}

		public override void AddData(object data)
		{
			(_line.DataSource as ObservableDataSource<System.Windows.Point>).Collection.Add((System.Windows.Point)data);
		}

		public override void ClearData()
		{
			(_line.DataSource as ObservableDataSource<System.Windows.Point>).Collection.Clear();
		}

		public override void SuspendeUpdate()
		{
			(_line.DataSource as ObservableDataSource<System.Windows.Point>).SuspendUpdate();
		}

		public override void ResumeUpdate()
		{
			(_line.DataSource as ObservableDataSource<System.Windows.Point>).ResumeUpdate();
		}

        /// <summary>
        /// X is the acquisition time as a plot value and Y is the binary payload read as a float;
        /// pitch, heading, resolution and projection are ignored.
        /// </summary>
        public override void AddData(Algrithm algrithm, Binary data, double pitch, double heading, double resolution, System.DateTime accquiredAt, GraphProjection prj)
		{
			(_line.DataSource as ObservableDataSource<System.Windows.Point>).Collection.Add(new System.Windows.Point(accquiredAt.ToPlotValue(), data.ToFloat()));
		}

		private void VerticalCursor_ValueChanged(object sender, CursorValueChangedEventArgs e)
		{
			var collection = (_line.DataSource as ObservableDataSource<System.Windows.Point>).Collection;
			// The scan assumes points are in ascending X; if every point lies before the cursor,
			// no match is found and the legend keeps its old value.
			for (int i = 0; i < collection.Count; i++)
			{
				// The first point at or past the cursor is compared with its predecessor, and ties
				// go to the predecessor: with points at X=10 and X=20 and the cursor at 16, 4 < 6
				// picks the point at 20.
				if (collection[i].X >= e.Value)
				{
					// A NaN value is shown as empty text rather than formatted.
					double value = 0.0;
					// At the first point there is no earlier neighbour, so the found point is
					// shown as is, even when the cursor lies before it.
					if (i == 0)
						value = collection[i].Y;
					else
						value = (collection[i].X - e.Value) < (e.Value - collection[i - 1].X) ? collection[i].Y : collection[i - 1].Y;

                    (NewLegend.GetDescription(_line) as ShowValueLengendItem).Value = double.IsNaN(value) ? "" : string.Format(_stringFormat, value);
					break;
				}
			}
		}
	}
}
