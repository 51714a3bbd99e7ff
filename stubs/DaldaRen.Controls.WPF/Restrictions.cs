// Stand-in for the maker's DaldaRen.Controls.WPF library: viewport restrictions on the vertical range.
using System;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

namespace DaldaRen.Controls.WPF
{
    /// <summary>Keeps the visible vertical range inside [min, max].</summary>
    public class VerticalRestriction : ViewportRestriction
    {
        readonly double _min, _max;

        public VerticalRestriction(double min, double max)
        {
            _min = min;
            _max = max;
        }

        public override DataRect Apply(DataRect oldVisible, DataRect newVisible, Viewport2D viewport)
        {
            double yMin = Math.Max(_min, newVisible.YMin), yMax = Math.Min(_max, newVisible.YMax);
            return DataRect.Create(newVisible.XMin, yMin, newVisible.XMax, Math.Max(yMin, yMax));
        }
    }

    /// <summary>A restriction with a range that can be changed.</summary>
    public abstract class RangeRestriction : ViewportRestriction
    {
        public Range<double> Range { get; set; }
    }

    /// <summary>Fixes the visible vertical range to Range.</summary>
    public class FixedVerticalRangeRestriction : RangeRestriction
    {
        public FixedVerticalRangeRestriction(double min, double max)
        {
            Range = new Range<double>(min, max);
        }

        public override DataRect Apply(DataRect oldVisible, DataRect newVisible, Viewport2D viewport)
        {
            return DataRect.Create(newVisible.XMin, Range.Min, newVisible.XMax, Range.Max);
        }
    }
}
