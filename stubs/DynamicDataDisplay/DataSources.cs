// Stand-in for Microsoft.Research.DynamicDataDisplay (DynamicDataDisplay): point data sources.
// They hold their items and raise DataChanged; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    /// <summary>The points of a line graph.</summary>
    public interface IPointDataSource
    {
    }

    /// <summary>
    /// Items of a line. DataChanged is raised on each change of the collection, or once on
    /// ResumeUpdate for the changes made while suspended.
    /// </summary>
    public class ObservableDataSource<T> : IPointDataSource
    {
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

        /// <summary>Nothing is drawn, so the mapping of items to points is not kept.</summary>
        public void SetXYMapping(Func<T, Point> mapping)
        {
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
