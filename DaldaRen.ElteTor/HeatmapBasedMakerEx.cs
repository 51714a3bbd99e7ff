/*
 * Takes over the chart's shared heatmap for one profile algorithm, so that each acquisition shows
 * as one column of the heatmap. MakeGraph binds the chart's Heatmap, sets its title, its unit and
 * an optional palette range, adds a detail line to curvePlot and listens to the vertical cursor.
 * AddData turns each binary record into a grid column, placing it by acquisition time and by range
 * under the chart's projection. The detail line plots the column nearest the cursor. Until
 * MakeGraph runs, and again after RemoveGraph, _heatmap is null and the data and update calls do
 * nothing.
 */
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// 基于热图的算法绘图器
    /// </summary>
    public class HeatmapBasedMakerEx : AlgrithmGraphMakerImp
    {
        /// <summary>
        /// When set, MakeGraph applies this range to the heatmap palette. When null, the palette
        /// keeps whatever range it already has.
        /// </summary>
        private Range<double>? _defaultRange;
        //距离控制线
        private LineGraphEx _lineDetail;
        //对应算法的热图
        private Heatmap _heatmap;

        //算法值显示格式化字符串
        private string _layerValueStringFormat;

        //最后一次执行的测量光标数值
        private double _lastDataCursorValue = double.NaN;

        /// <summary>
        /// 初始化类
        /// </summary>
        /// <param name="algrithm"></param>
        /// <param name="layerValueStringFormat"></param>
        /// <param name="range"></param>
        public HeatmapBasedMakerEx(Algrithm algrithm, string layerValueStringFormat, Range<double>? range = null)
            : base(algrithm)
        {
            _layerValueStringFormat = layerValueStringFormat;
            _defaultRange = range;
            // The line is built once per maker, so the same instance is added to and removed from
            // curvePlot each time the maker takes over or gives up the chart.
            _lineDetail = new LineGraphEx()
            {
                Stroke = new SolidColorBrush(Colors.Black),
            };
        }

        /// <summary>
        /// 绘图器开始接管绘图操作
        /// </summary>
        /// <param name="dataChart">相应的主架构图</param>
        public override void MakeGraph(LidarDataChartControl dataChart)
        {
            _heatmap = dataChart.Heatmap;
            dataChart.plot.NewLegendVisible = true;
            dataChart.HeatmapTitle = AlgrithmNameConverter.GetAlgrithmStringName(this.AlgrithmMethod);
            dataChart.HeatmapUnitName = AlgrithmNameConverter.GetUnitByAlgrithm(this.AlgrithmMethod);
            if (_defaultRange != null)
            {
                dataChart.Heatmap.Palette.Range = _defaultRange.Value;
            }

            // The Contains check keeps a repeated MakeGraph from adding the line twice and from
            // subscribing the cursor handler a second time.
            if (!dataChart.curvePlot.Children.Contains(this._lineDetail))
            {
                dataChart.curvePlot.Children.Add(_lineDetail);
                dataChart.plot.VerticalCursor.ValueChanged += new EventHandler<CursorValueChangedEventArgs>(dataCursor_ValueChanged);
            }

            // Draws the detail line at once for the current cursor position, instead of waiting
            // for the cursor to move.
            UpdateLineByDataCursorValue(dataChart.MainPlot.VerticalCursorValue);
        }

        /// <summary>
        /// 绘图器结束接管绘图操作
        /// </summary>
        /// <param name="dataChart">相应的主架构图</param>
        public override void RemoveGraph(LidarDataChartControl dataChart)
        {
            dataChart.HeatmapTitle = null;
            dataChart.HeatmapUnitName = null;
            dataChart.curvePlot.Children.Remove(_lineDetail);
            // Unsubscribing with a new delegate instance still works, because delegates compare
            // equal when their target and method match.
            dataChart.plot.VerticalCursor.ValueChanged -= new EventHandler<CursorValueChangedEventArgs>(dataCursor_ValueChanged);
            // The heatmap is shared with the chart, so its columns are cleared here. Nulling
            // _heatmap afterwards turns later AddData, ClearData and suspend or resume calls into
            // no-ops.
            dataChart.Heatmap.DataSource.Clear();
            _heatmap = null;
        }

        #region Event Handler

        /// <summary>
        /// 数据控制线值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataCursor_ValueChanged(object sender, CursorValueChangedEventArgs e)
        {
            UpdateLineByDataCursorValue(e.Value);
        }
        #endregion

        #region Private Method

        /// <summary>
        /// 根据测量光标的数值改变地图之上的空间曲线
        /// </summary>
        /// <param name="value"></param>
        private void UpdateLineByDataCursorValue(double value)
        {
            // Kept so that ResumeUpdate can redraw the line after a batch of columns has been
            // added.
            _lastDataCursorValue = value;
            int foundIndex = -1;
            //寻找值对应的位置
            if (_heatmap.DataSource != null && _heatmap.DataSource.Width > 0 && _heatmap.DataSource.Height > 0 &&
                value >= _heatmap.DataSource.Grid[0, 0].X && value <= _heatmap.DataSource.Grid[_heatmap.DataSource.Width - 1, 0].X)
            {
                // The scan assumes the columns' X values rise from left to right. It stops at the
                // first column at or past the value and picks the nearer neighbour. For columns at
                // X 10, 20 and 30 and a value of 24, it stops at i=2; since 30-24=6 is more than
                // 24-20=4, index 1 is chosen. On a tie, such as a value of 25, the later column
                // wins.
                for (int i = 0; i < _heatmap.DataSource.Width; i++)
                {
                    if (_heatmap.DataSource.Grid[i, 0].X >= value)
                    {
                        if (i != 0)
                        {
                            foundIndex = _heatmap.DataSource.Grid[i, 0].X - value > value - _heatmap.DataSource.Grid[i - 1, 0].X ? i - 1 : i;
                        }
                        else
                        {
                            foundIndex = 0;
                        }

                        break;
                    }
                }
            }
            if (foundIndex != -1)
            {
                Point[] points = new Point[_heatmap.DataSource.Height];
                for (int i = 0; i < _heatmap.DataSource.Height; i++)
                {
                    // Each cell becomes a point whose X is (i+1)*15 and whose Y is the cell value,
                    // so the line traces the selected column's profile.
                    points[i] = new Point((i + 1) * 15, _heatmap.DataSource.Data[foundIndex, i]);
                }
                _lineDetail.DataSource = points.AsDataSource();
            }
            else
            {
                // The line is hidden when the source is empty or the cursor lies outside the X
                // span of the columns.
                _lineDetail.DataSource = null;
            }
        }
        #endregion

        #region Interface Method
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public override void AddData(object data)
        {
            // The object must be a GridColumn<double>; anything else makes the cast throw.
            if (_heatmap != null)
                _heatmap.DataSource.AddColumn((GridColumn<double>)data);
        }

        /// <summary>
        /// 处理特定数据并添加数据
        /// </summary>
        /// <param name="data"></param>
        public override void AddData(Algrithm algrithm, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt, GraphProjection prj)
        {
            if (_heatmap != null)
                _heatmap.DataSource.AddColumn(MakeHeatmapDataFromBinData(accquiredAt, data, resolution,
                    pitch, prj));
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void ClearData()
        {
            if (_heatmap != null)
                _heatmap.DataSource.Clear();
        }

        /// <summary>
        /// 暂时停止数据绘图
        /// </summary>
        public override void SuspendeUpdate()
        {
            if (_heatmap != null)
                _heatmap.DataSource.SuspendUpdate();
        }

        /// <summary>
        /// 恢复数据绘图
        /// </summary>
        public override void ResumeUpdate()
        {
            if (_heatmap != null)
            {
                _heatmap.DataSource.ResumeUpdate();
                // NaN means no cursor value has been seen yet, so there is no line to redraw.
                if (!double.IsNaN(_lastDataCursorValue))
                    UpdateLineByDataCursorValue(_lastDataCursorValue);
            }
        }
        #endregion

        /// <summary>
        /// 根据Bin创建Heatmap的Data
        /// </summary>
        /// <returns></returns>
        public GridColumn<double> MakeHeatmapDataFromBinData(DateTime dt, Binary bin,
            double dz, double pitch, GraphProjection projection)
        {
            // Needs a non-null _heatmap; both AddData overloads check this before calling. The
            // column height matches the existing heatmap so that all columns line up. On an empty
            // heatmap the height is the maximum range divided by the resolution, rounded up. For
            // example, 3000/7 gives 428 plus 1 for the remainder, so 429.
            GridColumn<double> gc = new GridColumn<double>();
            //修复Heatmap控件的严重BUG 更正其添加一列数据的高度与原有数据高度不一致的问题
            if (_heatmap.DataSource != null && _heatmap.DataSource.Height != 0)
            {
                gc.Points = new Point[_heatmap.DataSource.Height];
            }
            else
            {
                int detectRange = (int)(ElteTor.Properties.Settings.Default.MaxDetectRange / ElteTor.Properties.Settings.Default.DefaultResolution)
                    + (ElteTor.Properties.Settings.Default.MaxDetectRange % ElteTor.Properties.Settings.Default.DefaultResolution == 0 ? 0 : 1);
                gc.Points = new Point[detectRange];
            }
            gc.Values = Helper.ToDoubleArray(Helper.ToFloatArray(bin));
            //检测列数据的真实高度与列的高度是否一致，如不一致，进行列数据的截取或预填充操作。
            if (gc.Values.Length != gc.Points.Length)
            {
                // Longer data is cut to the column height. Shorter data is padded with zeros at
                // the far end: 380 values in a 400-cell column leave the last 20 cells at 0.
                if (gc.Values.Length > gc.Points.Length)
                    gc.Values = gc.Values.Take(gc.Points.Length).ToArray();
                else
                {
                    double[] values = new double[gc.Points.Length];
                    gc.Values.CopyTo(values, 0);
                    gc.Values = values;
                }
            }

            // All points of the column share one X, taken from the acquisition time.
            double x = Helper.ToPlotValue(dt);

            switch (projection)
            {
                case GraphProjection.DateTimeX:
                case GraphProjection.Horizontal:
                    // Cell i is placed at the far edge of its range bin, (i+1)*dz.
                    for (int i = 0; i < gc.Points.Length; i++)
                        gc.Points[i] = new Point(x, (i + 1) * dz);
                    break;
                case GraphProjection.Vertical:
                    // The vertical projection scales each bin by sin(pitch). With dz=15 and a
                    // pitch of 30 degrees, each step is 7.5.
                    double TrueAlt = dz * Math.Sin(pitch * Math.PI / 180);
                    for (int i = 0; i < gc.Points.Length; i++)
                        gc.Points[i] = new Point(x, (i + 1) * TrueAlt);
                    break;
                case GraphProjection.Slope:
                    // The slope projection scales each bin by cos(pitch). With dz=15 and a pitch
                    // of 60 degrees, each step is 7.5. Any projection not listed leaves every
                    // point at (0,0).
                    double TrueDistance = dz * Math.Cos(pitch * Math.PI / 180);
                    for (int i = 0; i < gc.Points.Length; i++)
                        gc.Points[i] = new Point(x, (i + 1) * TrueDistance);
                    break;
            }
            return gc;
        }
    }
}
