/*
 * Draws an algorithm's data either as a time-by-height heatmap with two derived curves, or as one
 * time-series line. The heatmap maker borrows the chart's heatmap in MakeGraph and follows the
 * chart's cursors: a vertical profile comes from the column nearest the vertical cursor, a layer
 * line from the row nearest the horizontal cursor, and that line's own cursor picks the legend
 * value. Raw samples become heatmap columns through MakeHeatmapDataFromBinData. The line maker
 * adds one point per sample and shows the value nearest the vertical cursor.
 */
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// 基于热图的算法绘图器
    /// </summary>
    public class HeatmapBasedMaker : AlgrithmGraphMakerImp
    {
        /// <summary>
        /// Null leaves the chart's palette range as it is when MakeGraph runs.
        /// </summary>
        private Range<double>? _defaultRange;
        //距离控制线
        private LineGraphEx _lineDetail;
        //图层显示线
        private LineGraphEx _lineLayer;
        //对应算法的热图
        private Heatmap _heatmap;

        //算法值显示格式化字符串
        private string _layerValueStringFormat;

        //最后一次执行的测量光标数值
        private double _lastDataCursorValue = double.NaN;
        //最后一次执行的图层显示光标数值
        private double _lastHorizontalCursorValue = double.NaN;
        //最后一次执行的图层数据控制线的数值
        private double _lastlayerPlotDataCursorValue = double.NaN;

        /// <summary>
        /// 初始化类
        /// </summary>
        /// <param name="algrithm"></param>
        /// <param name="layerValueStringFormat"></param>
        /// <param name="range"></param>
        public HeatmapBasedMaker(Algrithm algrithm, string layerValueStringFormat, Range<double>? range = null)
            : base(algrithm)
        {
            // The format is passed to string.Format with the layer value as its only argument.
            _layerValueStringFormat = layerValueStringFormat;
            _defaultRange = range;
            // The profile line gets its data source only once a column is found in
            // UpdateLineByDataCursorValue.
            _lineDetail = new LineGraphEx()
            {
                Stroke = new SolidColorBrush(Colors.Black),
            };

            // The layer line keeps this one ObservableDataSource for its whole life; later methods
            // cast to it and refill its collection in place.
            _lineLayer = new LineGraphEx()
            {
                DataSource = new ObservableDataSource<Point>(),
            };
            // The legend item carries the algorithm name and the value text written by
            // UpdateLayerPlotDataByVerticalCursor.
            ShowValueLengendItem showValueLengendItem = new ShowValueLengendItem()
            {
                DisplayName = AlgrithmNameConverter.GetAlgrithmStringName(this.AlgrithmMethod),
            };
            NewLegend.SetDescription(this._lineLayer, showValueLengendItem);
        }

        /// <summary>
        /// 绘图器开始接管绘图操作
        /// </summary>
        /// <param name="dataChart">相应的主架构图</param>
        public override void MakeGraph(LidarDataChartControl dataChart)
        {
            // The heatmap belongs to the chart and is only borrowed; RemoveGraph clears its data
            // and drops this reference.
            _heatmap = dataChart.Heatmap;
            dataChart.plot.NewLegendVisible = true;
            dataChart.HeatmapTitle = AlgrithmNameConverter.GetAlgrithmStringName(this.AlgrithmMethod);
            dataChart.HeatmapUnitName = AlgrithmNameConverter.GetUnitByAlgrithm(this.AlgrithmMethod);
            if (_defaultRange != null)
            {
                dataChart.Heatmap.Palette.Range = _defaultRange.Value;
            }

            // The Contains checks stop a repeated MakeGraph call from adding the lines twice and
            // subscribing the handlers twice.
            if (!dataChart.curvePlot.Children.Contains(this._lineDetail))
            {
                dataChart.curvePlot.Children.Add(_lineDetail);
                dataChart.plot.VerticalCursor.ValueChanged += new EventHandler<CursorValueChangedEventArgs>(dataCursor_ValueChanged);
                //代码过长，分离出去
                dataChart.btnExportLayerData.Click += new RoutedEventHandler(btnExportLayerData_Click);
            }
            if (!dataChart.layerDataPlot.Children.Contains(this._lineLayer))
            {
                dataChart.layerDataPlot.Children.Add(_lineLayer);
                dataChart.plot.HorizontalCursor.ValueChanged += new EventHandler<CursorValueChangedEventArgs>(heightCursor_ValueChanged);
                dataChart.layerDataPlot.VerticalCursor.ValueChanged += new EventHandler<CursorValueChangedEventArgs>(layerDataPlotVerticalCursor_ValueChanged);
            }

            // Builds both curves at once from the cursors' current positions, since no cursor
            // event may follow.
            UpdateLineByDataCursorValue(dataChart.MainPlot.VerticalCursorValue);
            UpdateLineByHorizontalCursor(dataChart.MainPlot.HorizontalCursorValue);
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
            dataChart.layerDataPlot.Children.Remove(_lineLayer);
            dataChart.plot.VerticalCursor.ValueChanged -= new EventHandler<CursorValueChangedEventArgs>(dataCursor_ValueChanged);
            dataChart.plot.HorizontalCursor.ValueChanged -= new EventHandler<CursorValueChangedEventArgs>(heightCursor_ValueChanged);
            dataChart.layerDataPlot.VerticalCursor.ValueChanged -= new EventHandler<CursorValueChangedEventArgs>(layerDataPlotVerticalCursor_ValueChanged);
            dataChart.btnExportLayerData.Click -= new RoutedEventHandler(btnExportLayerData_Click);
            // Clears the shared heatmap so the next maker does not start with this algorithm's
            // columns; once _heatmap is null, the data methods do nothing.
            dataChart.Heatmap.DataSource.Clear();
            _heatmap = null;
        }

        /// <summary>
        /// 导出图层数据到csv文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportLayerData_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "csv";
            dialog.Filter = "csv文件|*.csv";
            dialog.OverwritePrompt = true;
            dialog.Title = "导出曲线数据";
            // Any exception from writing the file is reported in a message box instead of being
            // thrown; the success message is shown only when the write finishes.
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    ExportLayerData(dialog.FileName);
                }
                catch
                {
                    MessageBox.Show("数据导出时出错，请稍后重试。");
                    return;
                }
                MessageBox.Show(string.Format("导出数据成功，请检查文件\n {0}", dialog.FileName), "导出数据成功");
            }
        }

        /// <summary>
        /// 导出图层数据
        /// </summary>
        /// <param name="fileName"></param>
        private void ExportLayerData(string fileName)
        {
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName, false))
            {
                writer.WriteLine("**************************************************************");
                writer.WriteLine("* exported from PM Tracer Temporal Analyst                   *");
                writer.WriteLine("*                                                            *");
                writer.WriteLine("*                                                            *");
                writer.WriteLine("*                      Lidar Data File                       *");
                writer.WriteLine("*                                                            *");
                writer.WriteLine("*                                                            *");
                writer.WriteLine("*                                   by Contoso Optics , 2013 *");
                writer.WriteLine("**************************************************************");
                writer.WriteLine();
                writer.WriteLine("Manufacturer = Contoso Optics Inc.");
                writer.WriteLine("Model = PM Tracer");
                writer.WriteLine(string.Format("DataType = {0}", this.AlgrithmMethod));
                // Records the height of the exported row, which is the last horizontal cursor
                // value in metres.
                writer.WriteLine(string.Format("Range = {0}m", _lastHorizontalCursorValue));

                ObservableDataSource<Point> dataLayer = _lineLayer.DataSource as ObservableDataSource<Point>;
                // One line per layer point, written as the point's time (converted back from its
                // plot value) and its algorithm value.
                foreach (Point p in dataLayer.Collection)
                {
                    writer.WriteLine(string.Format("{0},{1}", Helper.ToDateTime(p.X), p.Y));
                }
            }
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

        /// <summary>
        /// 图层控制线值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void heightCursor_ValueChanged(object sender, CursorValueChangedEventArgs e)
        {
            UpdateLineByHorizontalCursor(e.Value);
        }

        /// <summary>
        /// 图层数据垂直控制线值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void layerDataPlotVerticalCursor_ValueChanged(object sender, CursorValueChangedEventArgs e)
        {
            UpdateLayerPlotDataByVerticalCursor(e.Value);
        }
        #endregion

        #region Private Method
        /// <summary>
        /// 根据测量光标的数值改变地图之上的空间曲线
        /// </summary>
        /// <param name="value"></param>
        private void UpdateLineByDataCursorValue(double value)
        {
            // Stored so ResumeUpdate can rebuild the profile after new columns arrive.
            _lastDataCursorValue = value;
            int foundIndex = -1;
            //寻找值对应的位置
            if (_heatmap.DataSource != null && _heatmap.DataSource.Width > 0 && _heatmap.DataSource.Height > 0 &&
                value >= _heatmap.DataSource.Grid[0, 0].X && value <= _heatmap.DataSource.Grid[_heatmap.DataSource.Width - 1, 0].X)
            {
                for (int i = 0; i < _heatmap.DataSource.Width; i++)
                {
                    if (_heatmap.DataSource.Grid[i, 0].X >= value)
                    {
                        if (i != 0)
                        {
                            // Picks the nearer of the first column at or past the cursor and the
                            // one before it; a tie goes to the later column. Example: with column
                            // X values 0, 10 and 20 and a cursor at 14, i is 2 and 20-14=6 is
                            // greater than 14-10=4, so column 1 is chosen.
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
                // Each point puts the value on the X axis and the height on the Y axis, so the
                // profile reads as a vertical curve.
                Point[] points = new Point[_heatmap.DataSource.Height];
                for (int i = 0; i < _heatmap.DataSource.Height; i++)
                {
                    points[i] = new Point(_heatmap.DataSource.Data[foundIndex, i], _heatmap.DataSource.Grid[foundIndex, i].Y);
                }
                _lineDetail.DataSource = points.AsDataSource();
            }
            else
            {
                // A cursor outside the data's X span, or an empty heatmap, clears the profile.
                _lineDetail.DataSource = null;
            }
        }

        /// <summary>
        /// 更新图层显示的曲线
        /// </summary>
        /// <param name="value"></param>
        private void UpdateLineByHorizontalCursor(double value)
        {
            // Stored so ResumeUpdate can rebuild the layer line after new columns arrive.
            _lastHorizontalCursorValue = value;
            //根据高度的监视光标位置 撰写另一个图的 图层数据
            //拿到目标集合
            ObservableDataSource<Point> dataLayer = _lineLayer.DataSource as ObservableDataSource<Point>;
            // The collection is refilled point by point while suspended, so the chart redraws only
            // once at ResumeUpdate.
            dataLayer.SuspendUpdate();
            dataLayer.Collection.Clear();
            //找值对应的行
            if (_heatmap.DataSource != null && _heatmap.DataSource.Grid.Width != 0 && _heatmap.DataSource.Grid.Height != 0 &&
                value >= _heatmap.DataSource.Grid[0, 0].Y && value <= _heatmap.DataSource.Grid[0, _heatmap.DataSource.Height - 1].Y)
            {
                int foundIndex = -1;
                for (int i = 0; i < _heatmap.DataSource.Height; i++)
                {
                    // Assumes row heights rise with the row index. The loop keeps overwriting the
                    // index, so the last row at or below the cursor wins, moved up one row when
                    // the next row is nearer. Example: heights 10, 20 and 30 with a cursor at 26
                    // give 1 at i=0, then 2 at i=1 because 26-20=6 is more than 30-26=4.
                    if (value >= _heatmap.DataSource.Grid[0, i].Y)
                    {
                        // The top row has no row above it to compare with.
                        foundIndex = (i + 1 < _heatmap.DataSource.Height && value - _heatmap.DataSource.Grid[0, i].Y > _heatmap.DataSource.Grid[0, i + 1].Y - value) ? i + 1 : i;
                    }
                }
                //对应的行遍历出所有的列 赋值结果
                for (int i = 0; i < _heatmap.DataSource.Width; i++)
                {
                    // The layer line holds one point per column: the column's time and its value
                    // in the found row.
                    dataLayer.Collection.Add(new Point(_heatmap.DataSource.Grid[i, foundIndex].X,
                        _heatmap.DataSource.Data[i, foundIndex]));
                }
            }
            dataLayer.ResumeUpdate();
            // The layer data has just changed, so the value in the legend is recomputed for the
            // layer cursor's last position.
            if (!double.IsNaN(_lastlayerPlotDataCursorValue))
                UpdateLayerPlotDataByVerticalCursor(_lastlayerPlotDataCursorValue);

        }

        /// <summary>
        /// 根据图层数据垂直控制线改变算法值显示字符串
        /// </summary>
        /// <param name="value"></param>
        private void UpdateLayerPlotDataByVerticalCursor(double value)
        {
            _lastlayerPlotDataCursorValue = value;
            ObservableDataSource<Point> dataLayer = _lineLayer.DataSource as ObservableDataSource<Point>;
            int foundIndex = -1;
            if (dataLayer != null)
            {
                for (int i = 0; i < dataLayer.Collection.Count; i++)
                {
                    // Finds the first point strictly past the cursor and takes the nearer of it
                    // and the point before it; a tie goes to the later point.
                    if (dataLayer.Collection[i].X > value)
                    {
                        if (i == 0)
                            foundIndex = 0;
                        else
                            foundIndex = dataLayer.Collection[i].X - value > value - dataLayer.Collection[i - 1].X ? i - 1 : i;
                        break;
                    }
                }
            }
            // A cursor past the last point shows the last point's value.
            if (foundIndex == -1 && dataLayer.Collection.Count != 0)
            {
                foundIndex = dataLayer.Collection.Count - 1;
            }
            ShowValueLengendItem showValueLengendItem = (ShowValueLengendItem)NewLegend.GetDescription(this._lineLayer);
            // An empty layer line, or a NaN value, leaves the legend value blank.
            showValueLengendItem.Value = foundIndex != -1 && !double.IsNaN(dataLayer.Collection[foundIndex].Y) ? string.Format(_layerValueStringFormat, dataLayer.Collection[foundIndex].Y) : "";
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
                // Columns added while suspended change the grid, so both curves are rebuilt from
                // the last cursor values seen.
                if (!double.IsNaN(_lastDataCursorValue))
                    UpdateLineByDataCursorValue(_lastDataCursorValue);
                if (!double.IsNaN(_lastHorizontalCursorValue))
                    UpdateLineByHorizontalCursor(_lastHorizontalCursorValue);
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
            // Needs the heatmap set by MakeGraph; the AddData overload that calls this checks it
            // first.
            GridColumn<double> gc = new GridColumn<double>();
            //修复Heatmap控件的严重BUG 更正其添加一列数据的高度与原有数据高度不一致的问题
            if (_heatmap.DataSource != null && _heatmap.DataSource.Height != 0)
            {
                gc.Points = new Point[_heatmap.DataSource.Height];
            }
            else
            {
                // With no rows yet, the column height is the maximum range divided by the default
                // resolution, rounded up. Example: 3000 over 7.5 gives exactly 400 rows; 3000 over
                // 7 gives 428 plus 1, so 429 rows.
                int detectRange = (int)(ElteTor.Properties.Settings.Default.MaxDetectRange / ElteTor.Properties.Settings.Default.DefaultResolution)
                    + (ElteTor.Properties.Settings.Default.MaxDetectRange % ElteTor.Properties.Settings.Default.DefaultResolution == 0 ? 0 : 1);
                gc.Points = new Point[detectRange];
            }
            gc.Values = Helper.ToDoubleArray(Helper.ToFloatArray(bin));
            //检测列数据的真实高度与列的高度是否一致，如不一致，进行列数据的截取或预填充操作。
            if (gc.Values.Length != gc.Points.Length)
            {
                // Longer data is cut to the column height; shorter data is padded with zeros at
                // the top, so every column keeps the heatmap's row count.
                if (gc.Values.Length > gc.Points.Length)
                    gc.Values = gc.Values.Take(gc.Points.Length).ToArray();
                else
                {
                    double[] values = new double[gc.Points.Length];
                    gc.Values.CopyTo(values, 0);
                    gc.Values = values;
                }
            }

            double x = Helper.ToPlotValue(dt);

            switch (projection)
            {
                case GraphProjection.DateTimeX:
                case GraphProjection.Horizontal:
                    for (int i = 0; i < gc.Points.Length; i++)
                        gc.Points[i] = new Point(x, (i + 1) * dz);
                    break;
                case GraphProjection.Vertical:
                    // Height per bin is the resolution times the sine of the pitch in degrees.
                    // Example: a resolution of 7.5 at a pitch of 30 gives 3.75 per bin.
                    double TrueAlt = dz * Math.Sin(pitch * Math.PI / 180);
                    for (int i = 0; i < gc.Points.Length; i++)
                        gc.Points[i] = new Point(x, (i + 1) * TrueAlt);
                    break;
                case GraphProjection.Slope:
                    // Horizontal distance per bin is the resolution times the cosine of the pitch
                    // in degrees.
                    double TrueDistance = dz * Math.Cos(pitch * Math.PI / 180);
                    for (int i = 0; i < gc.Points.Length; i++)
                        gc.Points[i] = new Point(x, (i + 1) * TrueDistance);
                    break;
            }
            return gc;
        }
    }


    /// <summary>
    /// 单曲线的绘制器，同时对同一个曲线进行绘制
    /// </summary>
    public class SingleLineBasedMaker : AlgrithmGraphMakerImp
    {
        //单曲线，指向curvePlot的线
        private LineGraphEx _line;
        private Color _lineColor;
        private double _thickness;
        /// <summary>
        /// A format for string.Format that shows the value under the cursor in the legend.
        /// </summary>
        private string _stringFormat;

        /// <summary>
        /// 构造单曲线分析类
        /// </summary>
        /// <param name="algrithm">要执行的算法</param>
        /// <param name="lineColor">曲线的颜色</param>
        /// <param name="thickness">曲线的粗细</param>
        /// <param name="stringFormat">鼠标测量光标显示数值的格式化字符串</param>
        public SingleLineBasedMaker(Algrithm algrithm, Color lineColor, double thickness, string stringFormat)
            : base(algrithm)
        {
            _lineColor = lineColor;
            _thickness = thickness;
            _line = new LineGraphEx()
            {
                LinePen = new Pen(new SolidColorBrush(lineColor), thickness),
            };
            _line.DataSource = new ObservableDataSource<Point>();
            _stringFormat = stringFormat;
            ShowValueLengendItem showValueLengendItem = new ShowValueLengendItem()
            {
                DisplayName = AlgrithmNameConverter.GetAlgrithmStringName(this.AlgrithmMethod),
            };
            Microsoft.Research.DynamicDataDisplay.Charts.NewLegend.SetDescription(this._line, showValueLengendItem);
            // A Z-index of 9 draws the line above siblings in the plot that have a lower Z-index.
            System.Windows.Controls.Panel.SetZIndex(_line, 9);
        }

        #region Overridden Method
        /// <summary>
        /// 绘图器开始接管绘图操作
        /// </summary>
        /// <param name="dataChart">相应的主架构图</param>
        public override void MakeGraph(LidarDataChartControl dataChart)
        {
            // The Contains check keeps a repeated MakeGraph call from adding the line and its
            // cursor handler twice.
            if (!dataChart.plot.Children.Contains(this._line))
            {
                dataChart.plot.VerticalCursor.ValueChanged += new EventHandler<CursorValueChangedEventArgs>(VerticalCursor_ValueChanged);
                dataChart.plot.Children.Add(_line);
            }
        }

        /// <summary>
        /// 绘图器开始结束操作
        /// </summary>
        /// <param name="dataChart">相应的主架构图</param>
        public override void RemoveGraph(LidarDataChartControl dataChart)
        {
            dataChart.plot.Children.Remove(_line);
            dataChart.plot.VerticalCursor.ValueChanged -= new EventHandler<CursorValueChangedEventArgs>(VerticalCursor_ValueChanged);
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public override void AddData(object data)
        {
            ((ObservableDataSource<Point>)_line.DataSource).Collection.Add((Point)data);
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void ClearData()
        {
            ((ObservableDataSource<Point>)_line.DataSource).Collection.Clear();
        }
        /// <summary>
        /// 暂停绘图
        /// </summary>
        public override void SuspendeUpdate()
        {
            ((ObservableDataSource<Point>)_line.DataSource).SuspendUpdate();
        }
        /// <summary>
        /// 恢复绘图
        /// </summary>
        public override void ResumeUpdate()
        {
            ((ObservableDataSource<Point>)_line.DataSource).ResumeUpdate();
        }
        /// <summary>
        /// 处理特定数据并添加数据
        /// </summary>
        /// <param name="data"></param>
        public override void AddData(Algrithm algrithm, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt, GraphProjection prj)
        {
            ((ObservableDataSource<Point>)_line.DataSource).Collection.Add(new Point(
                Helper.ToPlotValue(accquiredAt), Helper.ToFloat(data)));
        }
        #endregion

        //事件处理函数

        #region Event Handler
        /// <summary>
        /// 当曲线被测量光标突出显示时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VerticalCursor_ValueChanged(object sender, CursorValueChangedEventArgs e)
        {
            // Picks the nearer of the first point at or past the cursor and the point before it; a
            // tie goes to the earlier point. A cursor past the last point leaves the legend value
            // unchanged.
            ObservableCollection<Point> dataCollection = ((ObservableDataSource<Point>)_line.DataSource).Collection;
            for (int i = 0; i < dataCollection.Count; i++)
            {
                if (dataCollection[i].X >= e.Value)
                {
                    double value = 0;
                    // At the first point there is no earlier neighbour to compare, so its value
                    // is used.
                    if (i == 0)
                    {
                        value = dataCollection[i].Y;
                    }
                    else
                    {
                        // Example: points at X 10 and 20 with a cursor at 15 tie at 5, so the
                        // point at 10 is used.
                        value = dataCollection[i].X - e.Value < e.Value - dataCollection[i - 1].X ?
                            dataCollection[i].Y : dataCollection[i - 1].Y;
                    }
                    ((ShowValueLengendItem)NewLegend.GetDescription(this._line)).Value = double.IsNaN(value) ? "" : string.Format(_stringFormat, value);
                    // Only the first point at or past the cursor is examined; a NaN value shows as
                    // blank.
                    break;
                }
            }
        }
        #endregion
    }
}
