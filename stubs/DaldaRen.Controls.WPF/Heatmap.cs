// Stand-in for the maker's DaldaRen.Controls.WPF library: the heatmap, its grid of columns, its
// palettes and the palette panel. They hold the grid, values and ranges and raise their events;
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;

namespace DaldaRen.Controls.WPF
{
    public enum HeatmapRenderMode
    {
        Vector
    }

    /// <summary>One column of a heatmap: a point and a value per row.</summary>
    public class GridColumn<T>
    {
        public Point[] Points { get; set; }
        public T[] Values { get; set; }
    }

    public class Heatmap : FrameworkElement
    {
        public IRangePalette Palette { get; set; } = new RangeUniformLinearPalette();

        /// <summary>Nothing is drawn, so the mode is not kept.</summary>
        public HeatmapRenderMode RenderMode { set { } }

        public HeatmapDataSource DataSource { get; } = new HeatmapDataSource();
    }

    /// <summary>
    /// The heatmap's columns. Width counts the columns and Height the rows of the first one;
    /// Grid[i, j] is the point and Data[i, j] the value of row j in column i.
    /// </summary>
    public class HeatmapDataSource
    {
        readonly List<GridColumn<double>> _columns = new List<GridColumn<double>>();

        public HeatmapDataSource()
        {
            Grid = new ColumnGrid<Point>(this, c => c.Points);
            Data = new ColumnGrid<double>(this, c => c.Values);
        }

        public int Width { get { return _columns.Count; } }

        public int Height { get { return _columns.Count == 0 ? 0 : _columns[0].Points.Length; } }

        public ColumnGrid<Point> Grid { get; }

        public ColumnGrid<double> Data { get; }

        internal GridColumn<double> Column(int i) { return _columns[i]; }

        public void AddColumn(GridColumn<double> column)
        {
            _columns.Add(column);
        }

        public void AddColumn(Point[] points, double[] values)
        {
            AddColumn(new GridColumn<double> { Points = points, Values = values });
        }

        public void Clear()
        {
            _columns.Clear();
        }

        /// <summary>Nothing is drawn, so there is no redraw to hold back until ResumeUpdate.</summary>
        public void SuspendUpdate()
        {
        }

        public void ResumeUpdate()
        {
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
    }

    /// <summary>A palette spread evenly over Range; a new range raises Changed.</summary>
    public class RangeUniformLinearPalette : IRangePalette
    {
        Range<double> _range = new Range<double>(0, 1);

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
