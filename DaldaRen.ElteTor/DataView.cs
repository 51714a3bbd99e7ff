/*
 * Abstract WPF control base for lidar data views. It holds the shared dependency properties (raw
 * samples, algorithm parameters, selected sample, range limit, projection, algorithm flags, energy
 * factor) and relays a DataLoader's events to abstract hooks that each derived view implements.
 * Assigning DataLoader unsubscribes the previous loader, subscribes the new one and hands it the
 * current AlgrithmParams; later parameter changes go to whichever loader is attached. Replacing
 * the RawDatas source and edits inside it both end in the abstract OnRawDatasChanged. A projection
 * change asks the loader to recompute results over the raw data's time span.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using DaldaRen.Tools;
using System.Data.Linq;
using System.ComponentModel;
using PMTracer;

namespace DaldaRen.ElteTor
{
    public abstract class DataView : Control
    {
        /// <summary>
        /// This assignment runs the property-changed callback with an old value of null. That
        /// subscribes to the new source and calls the abstract OnRawDatasChanged from the base
        /// constructor, so a derived override runs before the derived constructor body.
        /// </summary>
        public DataView()
        {
            RawDatas = new ObservableDataSource<LidarRawData>();
        }

        #region Properties

        #region RawDatas

        /// <summary>
        /// The default is null; every assignment, including the constructor's, goes through
        /// OnRawDatasPropertyChanged to move the DataChanged subscription.
        /// </summary>
        public static readonly DependencyProperty RawDatasProperty =
            DependencyProperty.Register("RawDatas", typeof(ObservableDataSource<LidarRawData>), typeof(DataView), 
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnRawDatasPropertyChanged)));

        public ObservableDataSource<LidarRawData> RawDatas
        {
            get { return (ObservableDataSource<LidarRawData>)GetValue(RawDatasProperty); }
            set { SetValue(RawDatasProperty, value); }
        }

        private static void OnRawDatasPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((DataView)sender).OnRawDatasChanged(args.OldValue as ObservableDataSource<LidarRawData>, args.NewValue as ObservableDataSource<LidarRawData>);
        }

        /// <summary>
        /// Moves the DataChanged handler from the old source to the new one, so edits in a replaced
        /// source no longer reach this view, then signals the replacement itself; either side may
        /// be null.
        /// </summary>
        private void OnRawDatasChanged(ObservableDataSource<LidarRawData> oldDatas,ObservableDataSource<LidarRawData> newDatas)
        {
            if (oldDatas != null)
                oldDatas.DataChanged -= rawDatas_DataChanged;
            if (newDatas != null)
                newDatas.DataChanged += rawDatas_DataChanged;
            OnRawDatasChanged();
        }

        /// <summary>
        /// BeginInvoke queues the hook on this control's dispatcher, so the thread raising
        /// DataChanged does not wait and the override runs on the UI thread; several quick changes
        /// queue several calls.
        /// </summary>
        private void rawDatas_DataChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => { OnRawDatasChanged(); }));
        }

        /// <summary>
        /// Called after the RawDatas source is replaced and, through the dispatcher, after its
        /// contents change.
        /// </summary>
        public abstract void OnRawDatasChanged();

        #endregion

        #region AlgrithmParams

        public static readonly DependencyProperty AlgrithmParamsProperty =
            DependencyProperty.Register("AlgrithmParams", typeof(AlgrithmParams), typeof(DataView),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnAlgrithmParamsPropertyChanged)));

        public AlgrithmParams AlgrithmParams
        {
            get { return (AlgrithmParams)GetValue(AlgrithmParamsProperty); }
            set { SetValue(AlgrithmParamsProperty, value); }
        }

        private static void OnAlgrithmParamsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as DataView).OnAlgrithmParamsChanged(args.OldValue as AlgrithmParams, args.NewValue as AlgrithmParams);
        }

        /// <summary>
        /// Parameters reach a loader that is already attached; a loader assigned later gets them in
        /// OnDataLoaderChanged.
        /// </summary>
        private void OnAlgrithmParamsChanged(AlgrithmParams oldValue,AlgrithmParams newValue)
        {
            if (DataLoader != null)
                DataLoader.AlgrithmParams = newValue;
        }

        #endregion

        #region SelectedData

        /// <summary>
        /// Only a callback is given, so the default is null; WPF runs the callback only when the
        /// value actually changes.
        /// </summary>
        public static readonly DependencyProperty SelectedDataProperty =
            DependencyProperty.Register("SelectedData", typeof(LidarRawData), typeof(DataView),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnSelectedDataPropertyChanged)));

        public LidarRawData SelectedData
        {
            get { return (LidarRawData)GetValue(SelectedDataProperty); }
            set { SetValue(SelectedDataProperty, value); }
        }

        private static void OnSelectedDataPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as DataView).OnSelectedDataChanged(args.OldValue as LidarRawData, args.NewValue as LidarRawData);
        }

        /// <summary>
        /// Raises SelectedRawDataChanged with the new selection only; the previous one is not
        /// passed on. An override that skips the base call also skips the event.
        /// </summary>
        protected virtual void OnSelectedDataChanged(LidarRawData preSelected, LidarRawData newSelected)
        {
            if (SelectedRawDataChanged != null)
                SelectedRawDataChanged(this, new SelectedRawDataChangedEventArgs() { SelectedData = newSelected });
        }
        #endregion


        #region RangeLimit

        /// <summary>
        /// This flag and the limit below have no change callback, so setting them starts no work in
        /// this class.
        /// </summary>
        public static readonly DependencyProperty EnableRangeLimitProperty =
            DependencyProperty.Register("EnableRangeLimit", typeof(bool), typeof(DataView),
            new FrameworkPropertyMetadata(false));

        public bool EnableRangeLimit
        {
            get { return (bool)GetValue(EnableRangeLimitProperty); }
            set { SetValue(EnableRangeLimitProperty, value); }
        }

        public static readonly DependencyProperty RangeLimitationProperty =
            DependencyProperty.Register("RangeLimitation", typeof(double), typeof(DataView),
            new FrameworkPropertyMetadata(0.0));

        public double RangeLimitation
        {
            get { return (double)GetValue(RangeLimitationProperty); }
            set { SetValue(RangeLimitationProperty, value); }
        }

        #endregion

        #region GraphProjection

        /// <summary>
        /// Defaults to DateTimeX; a change reloads calculated data through
        /// OnGraphProjectionChanged.
        /// </summary>
        public static readonly DependencyProperty GraphProjectionProperty =
            DependencyProperty.Register("GraphProjection", typeof(GraphProjection), typeof(DataView),
            new FrameworkPropertyMetadata(GraphProjection.DateTimeX, new PropertyChangedCallback(OnGraphProjectionPropertyChanged)));

        public GraphProjection GraphProjection
        {
            get { return (GraphProjection)GetValue(GraphProjectionProperty); }
            set { SetValue(GraphProjectionProperty, value); }
        }

        private static void OnGraphProjectionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as DataView).OnGraphProjectionChanged((GraphProjection)args.NewValue);
        }

        /// <summary>
        /// The projection itself is not passed on; the loader is simply asked again for the
        /// selected algorithms. Nothing happens without a loader, with no algorithm flag set, or
        /// with no raw samples.
        /// </summary>
        private void OnGraphProjectionChanged(GraphProjection projection)
        {
            if (DataLoader == null || SelectedAlgrithms == 0 || RawDatas == null || RawDatas.Collection.Count == 0)
                return;
            // The range runs from the first sample's AcquiredAt to the last one's, so it relies on
            // the collection being in acquisition order; with a single sample Min equals Max.
            DataLoader.LoadCaculatedDataAsync(SelectedAlgrithms,
                new DateTimeRange()
                {
                    Min = RawDatas.Collection.First().AcquiredAt,
                    Max = RawDatas.Collection.Last().AcquiredAt
                });
        }

        #endregion


        #region SelectedAlgrithms



        public static readonly DependencyProperty AvaliableAlgrithmsProperty =
            DependencyProperty.Register("AvaliableAlgrithms", typeof(Algrithm[]), typeof(DataView),
            new FrameworkPropertyMetadata(null));
        public Algrithm[] AvaliableAlgrithms
        {
            get { return (Algrithm[])GetValue(AvaliableAlgrithmsProperty); }
            set { SetValue(AvaliableAlgrithmsProperty, value); }
        }


        /// <summary>
        /// Algrithm values are combined with | and tested with &amp; in the views, so this holds a
        /// set of flags; the default None (zero) makes OnGraphProjectionChanged skip reloading.
        /// </summary>
        public static readonly DependencyProperty SelectedAlgrithmsProperty =
            DependencyProperty.Register("SelectedAlgrithms", typeof(Algrithm), typeof(DataView),
            new FrameworkPropertyMetadata(Algrithm.None, new PropertyChangedCallback(OnSelectedAlgrithmsPropertyChanged)));

        public Algrithm SelectedAlgrithms
        {
            get { return (Algrithm)GetValue(SelectedAlgrithmsProperty); }
            set { SetValue(SelectedAlgrithmsProperty, value); }
        }

        static void OnSelectedAlgrithmsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as DataView).OnSelectedAlgrithmsChanged((Algrithm)args.OldValue, (Algrithm)args.NewValue);
        }

        void OnSelectedAlgrithmsChanged(Algrithm oldValue, Algrithm newValue)
        {
            NotifySelectedAlgrithmsChanged();
        }

        /// <summary>
        /// Raises SelectedAlgrithmsChanged with the current value. Derived views call it directly
        /// after re-setting the property to an equal value, because WPF then skips the change
        /// callback.
        /// </summary>
        protected void NotifySelectedAlgrithmsChanged()
        {
            if (SelectedAlgrithmsChanged != null)
                SelectedAlgrithmsChanged(this, new SelectedAlgrithmsChangedEventArgs() { SelectedValue = SelectedAlgrithms });
        }

        public event EventHandler<SelectedAlgrithmsChangedEventArgs> SelectedAlgrithmsChanged;

        #endregion

        public event EventHandler<SelectedRawDataChangedEventArgs> SelectedRawDataChanged;


        #region UseFactorForEnery

        /// <summary>
        /// Like the range limit, these two have no callback; EnergyFactor defaults to 1.0f.
        /// </summary>
        public static readonly DependencyProperty UseFactorForEnergyProperty =
            DependencyProperty.Register("UseFactorForEnergy", typeof(bool), typeof(DataView), new PropertyMetadata(false));
        public bool UseFactorForEnergy
        {
            get { return (bool)GetValue(UseFactorForEnergyProperty); }
            set { SetValue(UseFactorForEnergyProperty, value); }
        }


        public static readonly DependencyProperty EnergyFactorProperty =
            DependencyProperty.Register("EnergyFactor", typeof(float), typeof(DataView), new PropertyMetadata(1.0f));
        public float EnergyFactor
        {
            get { return (float)GetValue(EnergyFactorProperty); }
            set { SetValue(EnergyFactorProperty, value); }
        }

        #endregion

        /// <summary>
        /// A plain field-backed property, not a dependency property, so it cannot be bound and
        /// raises no WPF change notification.
        /// </summary>
        DataLoader _dataLoader;
        public DataLoader DataLoader
        {
            get { return _dataLoader; }
            set
            {
                // Reassigning the same loader is ignored, which keeps its events from being
                // subscribed twice.
                if (_dataLoader != value)
                {
                    var oldLoader = _dataLoader;
                    _dataLoader = value;

                    OnDataLoaderChanged(oldLoader, _dataLoader);
                }
            }
        }

        /// <summary>
        /// All six handlers are detached from the old loader before being attached to the new one,
        /// so only the current loader drives the hooks. The new loader also receives the current
        /// AlgrithmParams, which may be null.
        /// </summary>
        protected virtual void OnDataLoaderChanged(DataLoader oldLoader, DataLoader newLoader)
        {
            if (oldLoader != null)
            {
                oldLoader.DownloadingDataBegin -= OnLoadDataBegin;
                oldLoader.DownLoadingRawDataProgressChanged -= OnDownloadingProgressChanged;
                oldLoader.DownloadingDataEnd -= OnLoadDataEnd;
                oldLoader.LoadingCaculatedDataBegin -= OnLoadingCaculatedDataBegin;
                oldLoader.LoadingCaculatedDataEnd -= OnLoadingCaculatedDataEnd;
                oldLoader.CaculatedDataLoaded -= OnCaculatedDataLoaded;
            }

            if (newLoader != null)
            {
                newLoader.DownloadingDataBegin += OnLoadDataBegin;
                newLoader.DownLoadingRawDataProgressChanged += OnDownloadingProgressChanged;
                newLoader.DownloadingDataEnd += OnLoadDataEnd;
                newLoader.LoadingCaculatedDataBegin += OnLoadingCaculatedDataBegin;
                newLoader.LoadingCaculatedDataEnd += OnLoadingCaculatedDataEnd;
                newLoader.CaculatedDataLoaded += OnCaculatedDataLoaded;
                newLoader.AlgrithmParams = AlgrithmParams;
            }
        }

        /// <summary>
        /// These handlers only adapt the loader's event signatures to the abstract hooks. They run
        /// on the thread that raises the event, so the derived views marshal to the UI thread
        /// themselves with Dispatcher.Invoke.
        /// </summary>
        void OnLoadingCaculatedDataBegin(object sender, EventArgs e)
        {
            OnLoadingCaculatedDataBegin();
        }

        void OnLoadingCaculatedDataEnd(object sender, EventArgs e)
        {
            OnLoadingCaculatedDataEnd();
        }

        /// <summary>
        /// Unpacks the event arguments into the hook's parameters; the Data payload is passed on as
        /// the LINQ Binary.
        /// </summary>
        void OnCaculatedDataLoaded(object sender, NotifyCaculatedDataEventArgs e)
        {
            OnCaculatedDataLoaded(e.Algrithm, e.AccquiredAt, e.Data, e.Pitch, e.Heading, e.Resolution);
        }

        void OnLoadDataEnd(object sender, EventArgs e)
        {
            OnLoadDataEnd();
        }

        /// <summary>
        /// Only the ProgressPercentage of the standard ProgressChangedEventArgs is forwarded.
        /// </summary>
        void OnDownloadingProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnLoadingProgressChanged(e.ProgressPercentage);
        }

        void OnLoadDataBegin(object sender, EventArgs e)
        {
            OnLoadDataBegin();
        }

        /// <summary>
        /// One hook for each of the six loader events subscribed in OnDataLoaderChanged.
        /// </summary>
        protected abstract void OnLoadDataEnd();
        protected abstract void OnLoadingProgressChanged(int progress);
        protected abstract void OnLoadDataBegin();
        protected abstract void OnLoadingCaculatedDataBegin();
        protected abstract void OnLoadingCaculatedDataEnd();
        protected abstract void OnCaculatedDataLoaded(Algrithm algrithm, DateTime dt, Binary data, double pitch, double heading, double resolution);

        #endregion
    }

    /// <summary>
    /// Carries the view's whole flag set after a change, not the difference.
    /// </summary>
    public class SelectedAlgrithmsChangedEventArgs : EventArgs
    {
        public Algrithm SelectedValue { get; set; }
    }

    /// <summary>
    /// Carries the newly selected sample; null when the selection is cleared.
    /// </summary>
    public class SelectedRawDataChangedEventArgs : EventArgs
    {
        public LidarRawData SelectedData { get; set; }
    }
}
