// Stand-in for Microsoft.Research.DynamicDataDisplay (DynamicDataDisplay): point data sources.
// They hold their items and raise DataChanged; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
        event EventHandler DataChanged;

        IEnumerable<Point> GetPoints();
    }

    /// <summary>
    /// Items mapped to points by the XY mapping (points need none). DataChanged is raised on each
    /// change of the collection, or once on ResumeUpdate for the changes made while suspended.
    /// </summary>
    public class ObservableDataSource<T> : IPointDataSource
    {
        Func<T, Point> _mapping;
        bool _suspended;
        bool _changedWhileSuspended;

        public ObservableDataSource()
        {
            Collection.CollectionChanged += (s, e) => RaiseDataChanged();
        }

        public ObservableDataSource(IEnumerable<T> items) : this()
        {
            foreach (T item in items)
                Collection.Add(item);
        }

        public ObservableCollection<T> Collection { get; } = new ObservableCollection<T>();

        public event EventHandler DataChanged;

        public void SetXYMapping(Func<T, Point> mapping)
        {
            _mapping = mapping;
            RaiseDataChanged();
        }

        public void SuspendUpdate()
        {
            _suspended = true;
        }

        public void ResumeUpdate()
        {
            _suspended = false;
            if (_changedWhileSuspended)
            {
                _changedWhileSuspended = false;
                RaiseDataChanged();
            }
        }

        public IEnumerable<Point> GetPoints()
        {
            return _mapping != null ? Collection.Select(_mapping) : Collection.Cast<Point>();
        }

        void RaiseDataChanged()
        {
            if (_suspended)
                _changedWhileSuspended = true;
            else
                DataChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class DataSourceExtensions
    {
        public static IPointDataSource AsDataSource(this IEnumerable<Point> points)
        {
            return new ObservableDataSource<Point>(points);
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Filters
{
    /// <summary>Thins the points of a line graph before they are drawn.</summary>
    public interface IPointsFilter
    {
    }
}
