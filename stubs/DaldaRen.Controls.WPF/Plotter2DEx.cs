// Stand-in for the maker's DaldaRen.Controls.WPF library: Plotter2DEx, a chart plotter with two
// line cursors (LineCursor, CursorValueChangedEventArgs) and a shared plot area; the line graphs
// LineGraphEx and PointBasedSqareGraph; the legend entry ShowValueLengendItem; and the text box
// EditBox. They hold the cursor values, plot area, legend value and text; nothing is drawn.
using System;
using System.Windows;
using Microsoft.Research.DynamicDataDisplay;

namespace DaldaRen.Controls.WPF
{
    public class Plotter2DEx : ChartPlotter
    {
        public static readonly DependencyProperty PlotOriginXProperty = DependencyProperty.Register("PlotOriginX", typeof(double), typeof(Plotter2DEx));
        public static readonly DependencyProperty PlotOriginYProperty = DependencyProperty.Register("PlotOriginY", typeof(double), typeof(Plotter2DEx));
        public static readonly DependencyProperty PlotWidthProperty = DependencyProperty.Register("PlotWidth", typeof(double), typeof(Plotter2DEx));
        public static readonly DependencyProperty PlotHeightProperty = DependencyProperty.Register("PlotHeight", typeof(double), typeof(Plotter2DEx));
        public static readonly DependencyProperty VerticalCursorValueProperty = DependencyProperty.Register("VerticalCursorValue", typeof(double), typeof(Plotter2DEx),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((Plotter2DEx)d).VerticalCursor.Value = (double)e.NewValue));

        public Plotter2DEx()
        {
            VerticalCursor.ValueChanged += (s, e) => VerticalCursorValue = e.Value;
        }

        public LineCursor VerticalCursor { get; } = new LineCursor();

        public LineCursor HorizontalCursor { get; } = new LineCursor();

        public double VerticalCursorValue
        {
            get { return (double)GetValue(VerticalCursorValueProperty); }
            set { SetValue(VerticalCursorValueProperty, value); }
        }

        public double HorizontalCursorValue
        {
            get { return HorizontalCursor.Value; }
            set { HorizontalCursor.Value = value; }
        }

        public Visibility HorizontalCursorVisibility { get; set; } = Visibility.Collapsed;

        public double PlotOriginX
        {
            get { return (double)GetValue(PlotOriginXProperty); }
            set { SetValue(PlotOriginXProperty, value); }
        }

        public double PlotOriginY
        {
            get { return (double)GetValue(PlotOriginYProperty); }
            set { SetValue(PlotOriginYProperty, value); }
        }

        public double PlotWidth
        {
            get { return (double)GetValue(PlotWidthProperty); }
            set { SetValue(PlotWidthProperty, value); }
        }

        public double PlotHeight
        {
            get { return (double)GetValue(PlotHeightProperty); }
            set { SetValue(PlotHeightProperty, value); }
        }
    }

    /// <summary>A cursor line; a new value passes through CoerceValueFunc, and a change raises ValueChanged.</summary>
    public class LineCursor
    {
        double _value;

        public Func<LineCursor, double, double> CoerceValueFunc { get; set; }

        public event EventHandler<CursorValueChangedEventArgs> ValueChanged;

        public double Value
        {
            get { return _value; }
            set
            {
                double coerced = CoerceValueFunc != null ? CoerceValueFunc(this, value) : value;
                if (coerced != _value)
                {
                    _value = coerced;
                    ValueChanged?.Invoke(this, new CursorValueChangedEventArgs(coerced));
                }
            }
        }
    }

    public class CursorValueChangedEventArgs : EventArgs
    {
        public CursorValueChangedEventArgs(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    public class LineGraphEx : LineGraph
    {
    }

    public class PointBasedSqareGraph : LineGraph
    {
    }

    /// <summary>A legend entry that shows a series' name and the value under the cursor.</summary>
    public class ShowValueLengendItem : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ShowValueLengendItem));

        public string DisplayName { get; set; }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    /// <summary>A text box whose text is edited only while IsEditing is set.</summary>
    public class EditBox : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty TextValueProperty = DependencyProperty.Register("TextValue", typeof(string), typeof(EditBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string TextValue
        {
            get { return (string)GetValue(TextValueProperty); }
            set { SetValue(TextValueProperty, value); }
        }

        public bool IsEditing { get; set; }
    }
}
