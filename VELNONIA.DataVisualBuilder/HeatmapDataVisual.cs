/*
 * Wraps a vector-rendered Heatmap series for a Plotter2DEx and feeds it one column per
 * acquisition. The AddData overloads turn each profile into a GridColumn through MakeHeatmapData,
 * where x is the acquisition time as a plot value and y is each bin's distance after the chosen
 * projection, and they append it to Graph.DataSource. InitGraph adds the series and subscribes to
 * the plot's two cursors; RemoveGraph undoes both and clears the data. The cursor handlers find
 * the grid column or row nearest to the cursor and pass the resulting points to the cursor
 * callbacks. The initialized and removing callbacks receive DataType after the series is added and
 * before it is removed.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using DaldaRen.Controls.WPF;
using VELNONIA.DataVisualBuilder;
using System.Windows;
using DaldaRen.Tools;

namespace VELNONIA.DataVisualBuilder
{
    /// <summary>
    /// 热度图图形
    /// </summary>
    public class HeatmapDataVisual : DataVisual
    {
        /// <summary>
        /// 热度图
        /// </summary>
        Heatmap _graph = null;

        /// <summary>
        /// 数值显示的字符串格式
        /// </summary>
        string _valueStringFormat;

        /// <summary>
        /// 垂直坐标变化的回调函数
        /// </summary>
        public OnCursorChangedDelegate OnVerticalCursorChangedCallback;

        /// <summary>
        /// 水平坐标变化的回调函数
        /// </summary>
        public OnCursorChangedDelegate OnHorizonCursorChangedCallback;

        /// <summary>
        /// 图形初始化后触发的回调函数
        /// </summary>
        public OnHeatmapDataInitializedDelegate OnHeatmapDataInitializedCallback;

        /// <summary>
        /// 图形被删除前触发的回调函数
        /// </summary>
        public OnHeatmapDataRemovingDelegate OnHeatmapDataRemovingCallback;

        /// <summary>
        /// 垂直数据
        /// </summary>
        List<Point> _lstVerticalDatas = new List<Point>();

        /// <summary>
        /// 水平数据
        /// </summary>
        List<Point> _lstHorizonDatas = new List<Point>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <param name="valueStringFormat">显示数值的字符串格式</param>
        /// <param name="palette">调色板</param>
        /// <param name="cbOnVerticalCursorChanged">垂直坐标变化的回调函数</param>
        /// <param name="cbOnHorizonCursorChanged">水平坐标变化的回调函数</param>
        public HeatmapDataVisual(int dataType, string valueStringFormat, IRangePalette palette, 
            OnCursorChangedDelegate cbOnVerticalCursorChanged = null, 
            OnCursorChangedDelegate cbOnHorizonCursorChanged = null,
            OnHeatmapDataInitializedDelegate cbOnHeatmapDataInitialized = null,
            OnHeatmapDataRemovingDelegate cbOnHeatmapDataRemoving = null) :
            base(dataType)
        {
            // Kept only so that callers can read it through ValueStringFormat; nothing here
            // formats values with it.
            _valueStringFormat = valueStringFormat;
            _graph = new Heatmap
            {
                RenderMode = HeatmapRenderMode.Vector,
            };
            _graph.Palette = palette;

            OnVerticalCursorChangedCallback = cbOnVerticalCursorChanged;
            OnHorizonCursorChangedCallback = cbOnHorizonCursorChanged;

            OnHeatmapDataInitializedCallback = cbOnHeatmapDataInitialized;
            OnHeatmapDataRemovingCallback = cbOnHeatmapDataRemoving;
        }

        /// <summary>
        /// 图形
        /// </summary>
        public Heatmap Graph
        {
            get { return _graph; }
        }

        /// <summary>
        /// 数值显示的字符串格式
        /// </summary>
        public string ValueStringFormat
        {
            get { return _valueStringFormat; }
        }

        public override void InitGraph(Plotter2DEx plot)
        {
            // The Contains check keeps a repeated InitGraph from adding the series twice and from
            // subscribing the cursor handlers twice; the initialized callback, though, runs on
            // every call.
            if (!plot.Children.Contains(_graph))
            {
                plot.Children.Add(_graph);
                plot.VerticalCursor.ValueChanged += new EventHandler<CursorValueChangedEventArgs>(VerticalCursor_ValueChanged);
                plot.HorizontalCursor.ValueChanged += new EventHandler<CursorValueChangedEventArgs>(HorizontalCursor_ValueChanged);
            }

            if (OnHeatmapDataInitializedCallback != null)
                OnHeatmapDataInitializedCallback(DataType);
        }

        public override void RemoveGraph(Plotter2DEx plot)
        {
            if (OnHeatmapDataRemovingCallback != null)
                OnHeatmapDataRemovingCallback(DataType);
            
            // Removing with the same method groups detaches the handlers added in InitGraph, since
            // delegates to the same method on the same instance compare equal.
            plot.VerticalCursor.ValueChanged -= VerticalCursor_ValueChanged;
            plot.HorizontalCursor.ValueChanged -= HorizontalCursor_ValueChanged;
            plot.Children.Remove(_graph);

            // The data is cleared after the series leaves the plot, so a later InitGraph adds it
            // back empty.
            _graph.DataSource.Clear();
        }

        public override void ClearData()
        {
            if (Graph != null)
                Graph.DataSource.Clear();
        }

        public override void SuspendeUpdate()
        {
            if (Graph != null)
                Graph.DataSource.SuspendUpdate();
        }

        public override void ResumeUpdate()
        {
            if (Graph != null)
            {
                Graph.DataSource.ResumeUpdate();
            }
        }

        //共用一个曲线
        private void VerticalCursor_ValueChanged(object sender, CursorValueChangedEventArgs e)
        {
            // With no callback registered, the cursor move is ignored and the shared list keeps
            // its last contents.
            if (OnVerticalCursorChangedCallback == null) return;

            // The same list instance is passed to the callback on every move and cleared on the
            // next one, so a receiver that keeps it sees it change.
            _lstVerticalDatas.Clear();

            //先在X坐标轴上根据光标位置找到对应的列位置，然后再显示改列Y坐标轴的信息刷新
            int index = -1;
            // A cursor left of the first column or right of the last one, or an empty grid, gives
            // index -1 and so an empty list. The column positions are read from row 0 and are
            // taken to rise with the column index.
            if (Graph.DataSource.Width == 0 || e.Value > Graph.DataSource.Grid[Graph.DataSource.Width - 1, 0].X || e.Value < Graph.DataSource.Grid[0, 0].X)
                index = -1;
            else
                for (int i = 0; i < Graph.DataSource.Width; i++)
                {
                    var point = Graph.DataSource.Grid[i, 0];
                    if (e.Value == point.X)
                    {
                        index = i;
                        break;
                    }
                    else if (e.Value < point.X)
                    {
                        // Picks the nearer of the two neighbouring columns, and a tie goes to i.
                        // With columns at x = 10, 20 and 30 and a cursor at 24, i is 2, and 30 −
                        // 24 = 6 > 24 − 20 = 4, so index is 1. Here i is never 0, because a value
                        // equal to the first column's x matches exactly above.
                        index = (Graph.DataSource.Grid[i, 0].X - e.Value > e.Value - Graph.DataSource.Grid[i - 1, 0].X ? i - 1 : i);
                        break;
                    }
                }

            //数据刷新
            if (index != -1)
            {
                for (int i = 0; i < Graph.DataSource.Height; i++)
                {
                    // Each point is (value, y), which traces the chosen column's profile against
                    // height.
                    _lstVerticalDatas.Add(new Point(Graph.DataSource.Data[index, i], Graph.DataSource.Grid[index, i].Y));
                }
            }

            OnVerticalCursorChangedCallback(_lstVerticalDatas);
        }

        /// <summary>
        /// 一条一条的曲线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HorizontalCursor_ValueChanged(object sender, CursorValueChangedEventArgs e)
        {
            if (OnHorizonCursorChangedCallback == null) return;

            _lstHorizonDatas.Clear();
            int index = -1;
            // The range check uses column 0's first and last row. Each column is then scanned over
            // its own Y values, so columns may land on different rows, and a column whose Y never
            // reaches the value adds no point.
            if (Graph.DataSource.Height == 0 || e.Value > Graph.DataSource.Grid[0, Graph.DataSource.Height - 1].Y || e.Value < Graph.DataSource.Grid[0, 0].Y)
                index = -1;
            else
            for (int i = 0; i < Graph.DataSource.Width; i++)
            for (int j = 1; j < Graph.DataSource.Height; j++)
            {
                if (e.Value <= Graph.DataSource.Grid[i, j].Y)
                {
                    // Picks the nearer row, and a tie goes to j. With rows at 30, 60 and 90, a
                    // value of 40 gives 20 > 10, so row 0, while 50 gives 10 > 20 false, so row 1.
                    // With a height of 1 the inner loop never runs and the list stays empty.
                    index = (Graph.DataSource.Grid[i, j].Y - e.Value > e.Value - Graph.DataSource.Grid[i, j - 1].Y ? j - 1 : j);
                    // The points here are (x, value), the reverse of the vertical handler's order,
                    // so the list traces one row across time.
                    _lstHorizonDatas.Add(new Point(Graph.DataSource.Grid[i, index].X, Graph.DataSource.Data[i, index]));
                    break;
                }
            }

            OnHorizonCursorChangedCallback(_lstHorizonDatas);
        }

        public override void AddData(object data)
        {
            // data must already be a GridColumn<double>; the cast throws otherwise.
            if(Graph != null)
                Graph.DataSource.AddColumn((GridColumn<double>)data);
        }

        /// <summary>
        /// These overloads differ only in the static types of data and resolution, which pick the
        /// matching MakeHeatmapData; dataType and heading are not passed on.
        /// </summary>
        public override void AddData(int dataType, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt, GraphProjection prj)
        {
            if (Graph != null)
                Graph.DataSource.AddColumn(MakeHeatmapData(accquiredAt, data, resolution, pitch, prj));
        }

        public override void AddData(int dataType, object data, double pitch, double heading, double resolution, DateTime accquiredAt, GraphProjection prj)
        {
            if (Graph != null)
                Graph.DataSource.AddColumn(MakeHeatmapData(accquiredAt, data, resolution, pitch, prj));
        }

        public override void AddData(int dataType, Binary data, double pitch, double heading, object resolutions, DateTime accquiredAt, GraphProjection prj)
        {
            if (Graph != null)
                Graph.DataSource.AddColumn(MakeHeatmapData(accquiredAt, data, resolutions, pitch, prj));
        }

        public override void AddData(int dataType, object data, double pitch, double heading, object resolutions, DateTime accquiredAt, GraphProjection prj)
        {
            if (Graph != null)
                Graph.DataSource.AddColumn(MakeHeatmapData(accquiredAt, data, resolutions, pitch, prj));
        }

        /// <summary>
        /// 构造热度图数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="data"></param>
        /// <param name="dz"></param>
        /// <param name="pitch"></param>
        /// <param name="projection"></param>
        /// <returns></returns>
        public GridColumn<double> MakeHeatmapData(DateTime dt, object data, double dz, double pitch, GraphProjection projection)
        {
            GridColumn<double> heatmapData = new GridColumn<double>();
            // data must be a float[]. Every column takes the height of the existing grid, and the
            // profile length applies only while the grid is empty.
            heatmapData.Values = ((float[])data).ToDoubleArray();
            if (Graph.DataSource != null && Graph.DataSource.Height != 0)
                heatmapData.Points = new Point[Graph.DataSource.Height];
            else
                heatmapData.Points = new Point[heatmapData.Values.Length];

            //数据长度短于距离计数
            if (heatmapData.Values.Length != heatmapData.Points.Length)
            {
                // Longer profiles are cut and shorter ones padded with zeros. With a height of 4,
                // a 6-value profile keeps its first 4 values, and [a, b] becomes [a, b, 0, 0].
                if (heatmapData.Values.Length > heatmapData.Points.Length)
                    heatmapData.Values = heatmapData.Values.Take(heatmapData.Points.Length).ToArray();
                else
                {
                    double[] arr = new double[heatmapData.Points.Length];
                    heatmapData.Values.CopyTo(arr, 0);
                    heatmapData.Values = arr;
                }
            }

            // The Y of bin i is the far edge, (i + 1) × step, with pitch taken in degrees. With dz
            // 15, Horizontal gives 15, 30, 45, and Vertical at a pitch of 30° uses a step of 15 ×
            // sin 30° = 7.5. A projection that matches no case leaves every point at (0, 0).
            double xValue = dt.ToPlotValue();
            switch (projection)
            {
                case GraphProjection.Horizontal:
                    for (int i = 0; i < heatmapData.Points.Length; i++)
                        heatmapData.Points[i] = new Point(xValue, (i + 1) * dz);
                    break;
                case GraphProjection.Vertical:
                    double newDz = dz * Math.Sin(pitch * Math.PI / 180);
                    for (int i = 0; i < heatmapData.Points.Length; i++)
                        heatmapData.Points[i] = new Point(xValue, (i + 1) * newDz);
                    break;
                case GraphProjection.Slope:
                    newDz = dz * Math.Cos(pitch * Math.PI / 180);
                    for (int i = 0; i < heatmapData.Points.Length; i++)
                        heatmapData.Points[i] = new Point(xValue, (i + 1) * newDz);
                    break;
            }
            return heatmapData;
        }

        /// <summary>
        /// 构造热度图数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="bin"></param>
        /// <param name="dz"></param>
        /// <returns></returns>
        public GridColumn<double> MakeHeatmapData(DateTime dt, Binary bin, double dz, double pitch, GraphProjection projection)
        {
            // The Binary is turned into a float array and then built the same way as a float
            // profile.
            return MakeHeatmapData(dt, bin.ToFloatArray(), dz, pitch, projection);
        }

        /// <summary>
        /// 构造热度图数据，用于回波图
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="data"></param>
        /// <param name="dzs"></param>
        /// <param name="pitch"></param>
        /// <returns></returns>
        public GridColumn<double> MakeHeatmapData(DateTime dt, object data, object dzs, double pitch, GraphProjection projection)
        {
            GridColumn<double> heatmapData = new GridColumn<double>();
            heatmapData.Values = ((float[])data).ToDoubleArray();
            // dzs holds the distance of each bin and must have at least as many entries as the
            // column height, because ds[i] is read for every point.
            double[] ds = ((float[])dzs).ToDoubleArray();
            if (Graph.DataSource != null && Graph.DataSource.Height != 0)
                heatmapData.Points = new Point[Graph.DataSource.Height];
            else
                heatmapData.Points = new Point[heatmapData.Values.Length];

            //数据长度短于距离计数
            if (heatmapData.Values.Length != heatmapData.Points.Length)
            {
                if (heatmapData.Values.Length > heatmapData.Points.Length)
                    heatmapData.Values = heatmapData.Values.Take(heatmapData.Points.Length).ToArray();
                else
                {
                    double[] arr = new double[heatmapData.Points.Length];
                    heatmapData.Values.CopyTo(arr, 0);
                    heatmapData.Values = arr;
                }
            }

            double xValue = dt.ToPlotValue();
            switch (projection)
            {
                case GraphProjection.Horizontal:
                    for (int i = 0; i < heatmapData.Points.Length; i++)
                        heatmapData.Points[i] = new Point(xValue, ds[i]);
                    break;
                case GraphProjection.Vertical:
                    // Each given distance is scaled directly, with no (i + 1) step: at a pitch of
                    // 90° the Vertical scale is 1, and the Slope scale is cos 90°, close to 0.
                    double scale = Math.Sin(pitch * Math.PI / 180);
                    for (int i = 0; i < heatmapData.Points.Length; i++)
                        heatmapData.Points[i] = new Point(xValue, ds[i] * scale);
                    break;
                case GraphProjection.Slope:
                    scale = Math.Cos(pitch * Math.PI / 180);
                    for (int i = 0; i < heatmapData.Points.Length; i++)
                        heatmapData.Points[i] = new Point(xValue, ds[i] * scale);
                    break;
            }
            return heatmapData;
        }

        /// <summary>
        /// 构造热度图数据，用于回波图
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="bin"></param>
        /// <param name="dz"></param>
        /// <returns></returns>
        public GridColumn<double> MakeHeatmapData(DateTime dt, Binary bin, object dzs, double pitch, GraphProjection projection)
        {
            // Converts the Binary to floats and hands it to the per-bin-distance overload.
            return MakeHeatmapData(dt, bin.ToFloatArray(), dzs, pitch, projection);
        }

        /// <summary>
        /// 垂直坐标变化的回调函数类型
        /// </summary>
        /// <param name="datas"></param>
        public delegate void OnCursorChangedDelegate(List<Point> datas);

        /// <summary>
        /// 图形初始化后触发的回调函数类型
        /// </summary>
        /// <param name="dataType"></param>
        public delegate void OnHeatmapDataInitializedDelegate(int dataType);

        /// <summary>
        /// 图形被删除前触发的回调函数类型
        /// </summary>
        /// <param name="dataType"></param>
        public delegate void OnHeatmapDataRemovingDelegate(int dataType);
    }
}
