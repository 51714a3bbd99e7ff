// Stand-in for Microsoft.Research.DynamicDataDisplay (DynamicDataDisplay): axes, titles, legend,
// line graphs and viewport-placed shapes. They hold their settings and data; nothing is drawn.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Microsoft.Research.DynamicDataDisplay
{
    public class LineGraph : FrameworkElement
    {
        public Pen LinePen { get; set; } = new Pen(Brushes.Blue, 1);

        public Brush Stroke
        {
            get { return LinePen.Brush; }
            set { LinePen = new Pen(value, LinePen.Thickness); }
        }

        public double StrokeThickness
        {
            get { return LinePen.Thickness; }
            set { LinePen = new Pen(LinePen.Brush, value); }
        }

        public IPointDataSource DataSource { get; set; }
    }

    public class VerticalAxisTitle : ContentControl
    {
    }

    public class HorizontalAxisTitle : ContentControl
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public abstract class GeneralAxis : Control
    {
    }

    public class VerticalAxis : GeneralAxis
    {
        public NumericLabelProvider LabelProvider { get; } = new NumericLabelProvider();
    }

    public class HorizontalDateTimeAxis : GeneralAxis
    {
    }

    /// <summary>Holds each element's legend description.</summary>
    public static class NewLegend
    {
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.RegisterAttached("Description", typeof(object), typeof(NewLegend));

        public static void SetDescription(DependencyObject element, object description)
        {
            element.SetValue(DescriptionProperty, description);
        }

        public static object GetDescription(DependencyObject element)
        {
            return element.GetValue(DescriptionProperty);
        }
    }

    /// <summary>A panel whose children are placed at data coordinates.</summary>
    public class ViewportPanel : Panel
    {
        public static readonly DependencyProperty XProperty =
            DependencyProperty.RegisterAttached("X", typeof(double), typeof(ViewportPanel), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty YProperty =
            DependencyProperty.RegisterAttached("Y", typeof(double), typeof(ViewportPanel), new PropertyMetadata(double.NaN));

        /// <summary>
        /// This stub only stores X and Y, and Panel has no layout of its own, so children are not
        /// placed; in DynamicDataDisplay, ViewportPanel arranges each child at its data
        /// coordinates.
        /// </summary>
        public static void SetX(DependencyObject element, double value) { element.SetValue(XProperty, value); }
        public static void SetY(DependencyObject element, double value) { element.SetValue(YProperty, value); }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Axes
{
    public class LabelTickInfo<T>
    {
        public T Tick { get; set; }
    }

    /// <summary>Formats the ticks of a numeric axis; CustomFormatter, when set, replaces the default text.</summary>
    public class NumericLabelProvider
    {
        public Func<LabelTickInfo<double>, string> CustomFormatter { get; set; }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Shapes
{
    /// <summary>A line segment between two points in data coordinates.</summary>
    public class Segment : Shape
    {
        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        protected override Geometry DefiningGeometry
        {
            // Here the data points are used as drawing coordinates directly, whereas
            // DynamicDataDisplay's Segment first maps them through the plotter's viewport.
            get { return new LineGeometry(StartPoint, EndPoint); }
        }
    }
}
