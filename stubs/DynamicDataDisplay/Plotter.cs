// Stand-in for Microsoft.Research.DynamicDataDisplay (DynamicDataDisplay): the plotters, their
// viewport and the value types that this repository calls. It holds the data and the visible
// rectangle; nothing is drawn.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.Charts")]
[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay.Charts.Shapes")]

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>Holds its children: chart elements and any other content (titles, panels, shapes).</summary>
    [ContentProperty("Children")]
    public class Plotter : Control
    {
        /// <summary>
        /// This stub only keeps what is added here; DynamicDataDisplay also attaches each added
        /// chart element to the plotter.
        /// </summary>
        public ObservableCollection<object> Children { get; } = new ObservableCollection<object>();

        /// <summary>Loads the children before the plotter is shown; the stand-in has nothing to load.</summary>
        public void PerformLoad()
        {
        }
    }

    public class Plotter2D : Plotter
    {
        public Viewport2D Viewport { get; } = new Viewport2D();

        public DataRect Visible
        {
            get { return Viewport.Visible; }
            set { Viewport.Visible = value; }
        }

        public RestrictionCollection Restrictions { get { return Viewport.Restrictions; } }

        public RestrictionCollection FitToViewRestrictions { get { return Viewport.FitToViewRestrictions; } }

        public void FitToView()
        {
            Viewport.FitToView();
        }
    }

    public class ChartPlotter : Plotter2D
    {
        /// <summary>
        /// In this stub MainHorizontalAxis starts as null, whereas DynamicDataDisplay's
        /// ChartPlotter creates a horizontal axis of its own.
        /// </summary>
        public GeneralAxis MainHorizontalAxis { get; set; }

        public GeneralAxis MainVerticalAxis { get; set; } = new VerticalAxis();

        public bool NewLegendVisible { get; set; }

        /// <summary>Marks a long load; nothing is drawn, so there is no busy display to show.</summary>
        public void BeginLongOperation()
        {
        }

        public void EndLongOperation()
        {
        }
    }

    /// <summary>A plotter that shares its host plotter's horizontal axis.</summary>
    public class InjectedPlotter : ChartPlotter
    {
    }

    /// <summary>The visible rectangle, kept inside the restrictions.</summary>
    public class Viewport2D
    {
        DataRect _visible = new DataRect(0, 0, 1, 1);

        public Viewport2D()
        {
            Restrictions.CollectionChanged += (s, e) => Visible = _visible;
        }

        public RestrictionCollection Restrictions { get; } = new RestrictionCollection();

        public RestrictionCollection FitToViewRestrictions { get; } = new RestrictionCollection();

        public double ClipToBoundsEnlargeFactor { get; set; } = 1.1;

        public DataRect Visible
        {
            get { return _visible; }
            set { _visible = Restrictions.Apply(_visible, value, this); }
        }

        /// <summary>
        /// This stub passes the current rectangle through FitToViewRestrictions and never uses
        /// ClipToBoundsEnlargeFactor; DynamicDataDisplay fits the rectangle to the bounds of the
        /// plotted content.
        /// </summary>
        public void FitToView()
        {
            Visible = FitToViewRestrictions.Apply(_visible, _visible, this);
        }
    }

    public struct DataRect
    {
        public DataRect(double xMin, double yMin, double width, double height)
        {
            XMin = xMin;
            YMin = yMin;
            Width = width;
            Height = height;
        }

        public static DataRect Create(double xMin, double yMin, double xMax, double yMax)
        {
            return new DataRect(xMin, yMin, xMax - xMin, yMax - yMin);
        }

        public double XMin { get; }
        public double YMin { get; }
        public double Width { get; }
        public double Height { get; }
        public double XMax { get { return XMin + Width; } }
        public double YMax { get { return YMin + Height; } }
    }

    public struct Range<T>
    {
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; }
        public T Max { get; }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Common.Auxiliary
{
    public static class RangeExtensions
    {
        public static double GetLength(this Range<double> range)
        {
            return range.Max - range.Min;
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.ViewportRestrictions
{
    /// <summary>Changes a requested visible rectangle before the viewport takes it.</summary>
    public abstract class ViewportRestriction
    {
        public abstract DataRect Apply(DataRect oldVisible, DataRect newVisible, Viewport2D viewport);
    }

    public class RestrictionCollection : ObservableCollection<ViewportRestriction>
    {
        public DataRect Apply(DataRect oldVisible, DataRect newVisible, Viewport2D viewport)
        {
            foreach (ViewportRestriction restriction in this)
                newVisible = restriction.Apply(oldVisible, newVisible, viewport);
            return newVisible;
        }
    }
}
