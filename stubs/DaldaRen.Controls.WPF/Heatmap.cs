// Stand-in for the maker's DaldaRen.Controls.WPF library: the heatmap, its grid of columns, its
// palettes and the palette panel. They hold the grid, values, ranges and colours and raise their
// events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;

namespace DaldaRen.Controls.WPF
{
    public enum HeatmapRenderMode
    {
        Bitmap,
        Vector
    }

    /// <summary>One column of a heatmap: a point and a value per row.</summary>
    public class GridColumn<T>
    {
        public Point[] Points { get; set; }
        public T[] Values { get; set; }
    }

    public class Heatmap : FrameworkElement, IPlotterElement
    {
        public IRangePalette Palette { get; set; } = new RangeUniformLinearPalette();

        public HeatmapRenderMode RenderMode { get; set; }

        public HeatmapDataSource DataSource { get; } = new HeatmapDataSource();
    }

    /// <summary>
    /// The heatmap's columns. Width counts the columns and Height the rows of the first one;
    /// Grid[i, j] is the point and Data[i, j] the value of row j in column i.
    /// </summary>
    public class HeatmapDataSource
    {
        readonly List<GridColumn<double>> _columns = new List<GridColumn<double>>();
        int _suspended;

        public HeatmapDataSource()
        {
            Grid = new ColumnGrid<Point>(this, c => c.Points);
            Data = new ColumnGrid<double>(this, c => c.Values);
        }

        public event EventHandler Changed;

        public int Width { get { return _columns.Count; } }

        public int Height { get { return _columns.Count == 0 ? 0 : _columns[0].Points.Length; } }

        public ColumnGrid<Point> Grid { get; }

        public ColumnGrid<double> Data { get; }

        internal GridColumn<double> Column(int i) { return _columns[i]; }

        public void AddColumn(GridColumn<double> column)
        {
            _columns.Add(column);
            RaiseChanged();
        }

        public void AddColumn(Point[] points, double[] values)
        {
            AddColumn(new GridColumn<double> { Points = points, Values = values });
        }

        public void Clear()
        {
            _columns.Clear();
            RaiseChanged();
        }

        public void SuspendUpdate()
        {
            _suspended++;
        }

        public void ResumeUpdate()
        {
            if (_suspended > 0 && --_suspended == 0)
                RaiseChanged();
        }

        void RaiseChanged()
        {
            if (_suspended == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ColumnGrid<T>
    {
        readonly HeatmapDataSource _source;
        readonly Func<GridColumn<double>, T[]> _row;

        internal ColumnGrid(HeatmapDataSource source, Func<GridColumn<double>, T[]> row)
        {
            _source = source;
            _row = row;
        }

        public T this[int column, int row] { get { return _row(_source.Column(column))[row]; } }

        public int Width { get { return _source.Width; } }

        public int Height { get { return _source.Height; } }
    }

    public interface IRangePalette
    {
        Range<double> Range { get; set; }

        event EventHandler Changed;

        Color GetColorByRange(float value);
    }

    /// <summary>Colours spread evenly over Range; a value between two of them gets the linear mix.</summary>
    public class RangeUniformLinearPalette : IRangePalette
    {
        Range<double> _range = new Range<double>(0, 1);

        public RangeUniformLinearPalette() : this(System.Windows.Media.Colors.Blue, System.Windows.Media.Colors.Cyan, System.Windows.Media.Colors.Yellow, System.Windows.Media.Colors.Red)
        {
        }

        public RangeUniformLinearPalette(params Color[] colors)
        {
            Colors = colors;
        }

        public Color[] Colors { get; }

        public event EventHandler Changed;

        public Range<double> Range
        {
            get { return _range; }
            set
            {
                _range = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public Color GetColorByRange(float value)
        {
            double t = (value - _range.Min) / (_range.Max - _range.Min);
            if (double.IsNaN(t))
                return System.Windows.Media.Colors.Transparent;
            double position = Math.Max(0, Math.Min(1, t)) * (Colors.Length - 1);
            int i = Math.Min((int)position, Colors.Length - 2);
            double f = position - i;
            Color a = Colors[i], b = Colors[i + 1];
            return Color.FromArgb((byte)(a.A + (b.A - a.A) * f), (byte)(a.R + (b.R - a.R) * f),
                (byte)(a.G + (b.G - a.G) * f), (byte)(a.B + (b.B - a.B) * f));
        }
    }

    /// <summary>Shows a palette; a new palette raises PaletteChanged, a new range of it RangeChanged.</summary>
    public class PalettePanel : Control
    {
        IRangePalette _palette;

        public PalettePanel()
        {
            Palette = new RangeUniformLinearPalette();
        }

        public event EventHandler<RangeChangedEventArgs> RangeChanged;

        public event EventHandler<PaletteChangedEventArgs> PaletteChanged;

        public IRangePalette Palette
        {
            get { return _palette; }
            set
            {
                if (_palette != null)
                    _palette.Changed -= Palette_Changed;
                _palette = value;
                _palette.Changed += Palette_Changed;
                PaletteChanged?.Invoke(this, new PaletteChangedEventArgs(value));
            }
        }

        void Palette_Changed(object sender, EventArgs e)
        {
            RangeChanged?.Invoke(this, new RangeChangedEventArgs(_palette.Range));
        }
    }

    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(Range<double> range)
        {
            Range = range;
        }

        public Range<double> Range { get; }
    }

    public class PaletteChangedEventArgs : EventArgs
    {
        public PaletteChangedEventArgs(IRangePalette newPalette)
        {
            NewPalette = newPalette;
        }

        public IRangePalette NewPalette { get; }
    }
}
