/*
 * A templated WPF control that shows a lidar's running readings, acquisition parameters and
 * storage usage, with every value exposed as a dependency property for binding. Several values are
 * derived instead of set directly. Change callbacks on Relays and RemoterState recompute
 * IsAirconditionRunning, and LaserWarnnings drives IsLaserTemperatureWarnning. Power fills in
 * Voltage and Current, and StorageUsed with StorageTotalSpace drive a progress bar taken from the
 * template. AcquisitionState switches named visual states, but only once OnApplyTemplate has set
 * _templated; OnApplyTemplate then replays the current state so a value bound earlier still takes
 * effect.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using DaldaRen.Tools;
using DaldaRen.Controls.WPF;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// These attributes declare the state group the template is expected to define.
    /// OnAcquisitionStateChanged passes exactly these names, "Unkonwn" included, to
    /// VisualStateManager.GoToState, so a rename must match here, there and in the template.
    /// </summary>
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Idle")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Invalid")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Initializing")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Working")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Unkonwn")]
    public class LidarStatesPanelEmbedded : Control
    {
        #region Public Properties
        /// <summary>
        /// The command objects are only stored here for the template to bind to; nothing in this
        /// class invokes or handles them.
        /// </summary>
        [Category("Commands")]
        public RoutedUICommand StartAcquisition { get { return (RoutedUICommand)this.GetValue(StartAcquisitionProperty); } set { this.SetValue(StartAcquisitionProperty, value); } }
        [Category("Commands")]
        public RoutedUICommand StopAcquisition { get { return (RoutedUICommand)this.GetValue(StopAcquisitionProperty); } set { this.SetValue(StopAcquisitionProperty, value); } }
        

        [Category("Running States")]
        public double Frequency { get { return (double)this.GetValue(FrequencyProperty); } set { this.SetValue(FrequencyProperty, value); } }
        [Category("Running States")]
        public double Energy { get { return (double)this.GetValue(EnergyProperty); } set { this.SetValue(EnergyProperty, value); } }
        [Category("Running States")]
        public double Temperature { get { return (double)this.GetValue(TemperatureProperty); } set { this.SetValue(TemperatureProperty, value); } }
        [Category("Running States")]
        public double Humidity { get { return (double)this.GetValue(HumidityProperty); } set { this.SetValue(HumidityProperty, value); } }
        [Category("Running States")]
        public double LaserShellTemperature { get { return (double)this.GetValue(LaserShellTemperatureProperty); } set { this.SetValue(LaserShellTemperatureProperty, value); } }
        [Category("Running States")]
        public int Relays { get { return (int)this.GetValue(RelaysProperty); } set { this.SetValue(RelaysProperty, value); } }
        /// <summary>
        /// The setter is private because UpdateIsAirconditionRunning derives this value. It is true
        /// or false only while RemoterState is OnLine and null otherwise.
        /// </summary>
        [Category("Running States")]
        public bool? IsAirconditionRunning { get { return (bool?)this.GetValue(IsAirconditionRunningProperty); } private set { this.SetValue(IsAirconditionRunningProperty, value); } }
        [Category("Running States")]
        public int LaserWarnnings { get { return (int)this.GetValue(LaserWarnningsProperty); } set { this.SetValue(LaserWarnningsProperty, value); } }
        /// <summary>
        /// The setter is private because this flag is derived from bit 8 of LaserWarnnings in
        /// OnLidarWarnningsChanged.
        /// </summary>
        [Category("Running States")]
        public bool IsLaserTemperatureWarnning { get { return (bool)this.GetValue(IsLaserTemperatureWarnningProperty); } private set { this.SetValue(IsLaserTemperatureWarnningProperty, value); } }
        /// <summary>
        /// This is a reference type whose default is null, and a null value puts the control into
        /// the "Unkonwn" visual state.
        /// </summary>
        [Category("Running States")]
        public LUCItemStatu AcquisitionState { get { return (LUCItemStatu)this.GetValue(AcquisitionStateProperty); } set { this.SetValue(AcquisitionStateProperty, value); } }
        [Category("Running States")]
        public int AcquisitionProgress { get { return (int)this.GetValue(AcquisitionProgressProperty); } set { this.SetValue(AcquisitionProgressProperty, value); } }
        /// <summary>
        /// Setting Power recalculates Current and may also write Voltage, so a binding on either of
        /// those sees updates that it did not cause.
        /// </summary>
        [Category("Running States")]
        public double Power { get { return (double)this.GetValue(PowerProperty); } set { this.SetValue(PowerProperty, value); } }
        [Category("Running States")]
        public double Current { get { return (double)this.GetValue(CurrentProperty); } set { this.SetValue(CurrentProperty, value); } }
        [Category("Running States")]
        public double Voltage { get { return (double)this.GetValue(VoltageProperty); } set { this.SetValue(VoltageProperty, value); } }
        [Category("Running States")]
        public double EnvTemperature { get { return (double)this.GetValue(EnvTemperatureProperty); } set { this.SetValue(EnvTemperatureProperty, value); } }
        [Category("Running States")]
        public double EnvHumidity { get { return (double)this.GetValue(EnvHumidityProperty); } set { this.SetValue(EnvHumidityProperty, value); } }
        [Category("Running States")]
        public double AtomPressure { get { return (double)this.GetValue(AtomPressureProperty); } set { this.SetValue(AtomPressureProperty, value); } }
        [Category("Running States")]
        public double UsedTime { get { return (double)this.GetValue(UsedTimeProperty); } set { this.SetValue(UsedTimeProperty, value); } }
        [Category("Connection")]
        public RemoterState RemoterState { get { return (RemoterState)this.GetValue(RemoterStateProperty); } set { this.SetValue(RemoterStateProperty, value); } }

        [Category("Parameters")]
        public double[] AcquisitionTimeSelections { get { return (double[])this.GetValue(AcquisitionTimeSelectionsProperty); } set { this.SetValue(AcquisitionTimeSelectionsProperty, value); } }
        [Category("Parameters")]
        public float[] ResolutionSelections { get { return (float[])this.GetValue(ResolutionSelectionsProperty); } set { this.SetValue(ResolutionSelectionsProperty, value); } }
        /// <summary>
        /// This plain CLR property returns a per-instance array and raises no change notification.
        /// The default SelectedFrequency of 2500 is one of its entries.
        /// </summary>
        [Category("Parameters")]
        public int[] FrequencySelections { get { return _frequencySelections; } }
        [Category("Parameters")]
        public int SelectedFrequency { get { return (int)this.GetValue(SelectedFrequencyProperty); } set { this.SetValue(SelectedFrequencyProperty, value); } }
        [Category("Parameters")]
        public double AcquisitionTime { get { return (double)this.GetValue(AcquisitionTimeProperty); } set { this.SetValue(AcquisitionTimeProperty, value); } }
        [Category("Parameters")]
        public float Resolution { get { return (float)this.GetValue(ResolutionProperty); } set { this.SetValue(ResolutionProperty, value); } }
        
        /// <summary>
        /// Only the ratio of these two values is used, so any unit works as long as both use the
        /// same one.
        /// </summary>
        public double StorageUsed { get { return (double)this.GetValue(StorageUsedProperty); } set { this.SetValue(StorageUsedProperty, value); } }
        public double StorageTotalSpace { get { return (double)this.GetValue(StorageTotalSpaceProperty); } set { this.SetValue(StorageTotalSpaceProperty, value); } }

        /// <summary>
        /// The flag is registered and stored here; the methods shown never read it.
        /// </summary>
        public bool UseVoltageForEnergy { get { return (bool)this.GetValue(UseVoltageForEnergyProperty); } set { this.SetValue(UseVoltageForEnergyProperty, value); } }
        #endregion Public Properties

        #region Dependency Properties
        public static readonly DependencyProperty StartAcquisitionProperty = DependencyProperty.Register("StartAcquisition", typeof(RoutedUICommand), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty StopAcquisitionProperty = DependencyProperty.Register("StopAcquisition", typeof(RoutedUICommand), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Readings that default to NaN stay NaN until set, so "no reading yet" differs from a real
        /// 0.
        /// </summary>
        public static readonly DependencyProperty FrequencyProperty = DependencyProperty.Register("Frequency", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(double.NaN));
        public static readonly DependencyProperty EnergyProperty = DependencyProperty.Register("Energy", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(double.NaN));
        public static readonly DependencyProperty TemperatureProperty = DependencyProperty.Register("Temperature", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(double.NaN));
        public static readonly DependencyProperty HumidityProperty = DependencyProperty.Register("Humidity", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(double.NaN));
        public static readonly DependencyProperty LaserShellTemperatureProperty = DependencyProperty.Register("LaserShellTemperature", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(double.NaN));
        /// <summary>
        /// Every change to Relays reruns UpdateIsAirconditionRunning through OnRelaysChanged.
        /// </summary>
        public static readonly DependencyProperty RelaysProperty = DependencyProperty.Register("Relays", typeof(int), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnRelaysPropertyChanged)));
        public static readonly DependencyProperty IsAirconditionRunningProperty = DependencyProperty.Register("IsAirconditionRunning", typeof(bool?), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty LaserWarnningsProperty = DependencyProperty.Register("LaserWarnnings", typeof(int), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnLidarWarnningsPropertyChanged)));
        public static readonly DependencyProperty IsLaserTemperatureWarnningProperty = DependencyProperty.Register("IsLaserTemperatureWarnning", typeof(bool), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// The default is null, so a panel templated before any state arrives shows "Unkonwn".
        /// </summary>
        public static readonly DependencyProperty AcquisitionStateProperty = DependencyProperty.Register("AcquisitionState", typeof(LUCItemStatu), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnAcquisitionStatePropertyChanged)));
        public static readonly DependencyProperty AcquisitionProgressProperty = DependencyProperty.Register("AcquisitionProgress", typeof(int), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0));
        /// <summary>
        /// WPF calls this callback only when the value actually changes. Current and Voltage
        /// therefore keep their defaults of 0 until Power is first set to something other than 0.
        /// </summary>
        public static readonly DependencyProperty PowerProperty = DependencyProperty.Register("Power", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnPowerPropertyChanged)));
        public static readonly DependencyProperty CurrentProperty = DependencyProperty.Register("Current", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0));
        public static readonly DependencyProperty VoltageProperty = DependencyProperty.Register("Voltage", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0));
        public static readonly DependencyProperty EnvTemperatureProperty = DependencyProperty.Register("EnvTemperature", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0));
        public static readonly DependencyProperty EnvHumidityProperty = DependencyProperty.Register("EnvHumidity", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0));
        public static readonly DependencyProperty AtomPressureProperty = DependencyProperty.Register("AtomPressure", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0));
        public static readonly DependencyProperty UsedTimeProperty = DependencyProperty.Register("UsedTime", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0));
        /// <summary>
        /// The default of OffLine means IsAirconditionRunning stays null until an OnLine
        /// state arrives.
        /// </summary>
        public static readonly DependencyProperty RemoterStateProperty = DependencyProperty.Register("RemoterState", typeof(RemoterState), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(RemoterState.OffLine, new PropertyChangedCallback(OnRemoterStatePropertyChanged)));

        /// <summary>
        /// The default array lives in the metadata as a single instance, so every panel that has
        /// not set its own list shares this same array. Its first entry, 180, matches the
        /// AcquisitionTime default.
        /// </summary>
        public static readonly DependencyProperty AcquisitionTimeSelectionsProperty = DependencyProperty.Register("AcquisitionTimeSelections", typeof(double[]), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(new double[] { 180, 60, 30, 10 }));
        /// <summary>
        /// With a null default, the resolution list is empty until the caller supplies one.
        /// </summary>
        public static readonly DependencyProperty ResolutionSelectionsProperty = DependencyProperty.Register("ResolutionSelections", typeof(float[]), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty SelectedFrequencyProperty = DependencyProperty.Register("SelectedFrequency", typeof(int), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(2500));
        public static readonly DependencyProperty AcquisitionTimeProperty = DependencyProperty.Register("AcquisitionTime", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(180.0));
        public static readonly DependencyProperty ResolutionProperty = DependencyProperty.Register("Resolution", typeof(float), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(15.0f));

        /// <summary>
        /// Both storage properties share one callback, so a change to either recomputes the
        /// percentage from the current values of both.
        /// </summary>
        public static readonly DependencyProperty StorageUsedProperty = DependencyProperty.Register("StorageUsed", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnStorageUsageChanged)));
        public static readonly DependencyProperty StorageTotalSpaceProperty = DependencyProperty.Register("StorageTotalSpace", typeof(double), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnStorageUsageChanged)));

        public static readonly DependencyProperty UseVoltageForEnergyProperty = DependencyProperty.Register("UseVoltageForEnergy", typeof(bool), typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(false));
        #endregion Dependency Properties

        #region Member Variables
        /// <summary>
        /// These fields are filled from the template in OnApplyTemplate and stay null until then.
        /// UpdateUsageProgressBarValue checks for null before using _pgbUsage.
        /// </summary>
        private ComboBox _cbxSelectTime;
        private ProgressBar _pgbUsage;
        /// <summary>
        /// This flag guards OnAcquisitionStateChanged, because visual states cannot be applied
        /// before the template exists.
        /// </summary>
        private bool _templated = false;
        /// <summary>
        /// The array is created per instance, unlike the metadata default for
        /// AcquisitionTimeSelections.
        /// </summary>
        private int[] _frequencySelections = new int[] { 2000, 2500, 3000, 3500, 4000, 5000, 6000, 7000 };
        #endregion Member Variables

        #region Constructors
        static LidarStatesPanelEmbedded()
        {
            // This makes WPF look up the default style keyed by this type, which supplies the
            // template and its named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LidarStatesPanelEmbedded), new FrameworkPropertyMetadata(typeof(LidarStatesPanelEmbedded)));
        }
        #endregion Constructors

        #region Public Methods
        public override void OnApplyTemplate()
        {
            // The flag is set first so the replay at the end of this method passes the guard in
            // OnAcquisitionStateChanged.
            _templated = true;

            _cbxSelectTime = Template.FindName("cbxSelectTime", this) as ComboBox;
            // A ComboBox's Tag is reachable from bindings inside its own template. Here the time
            // box gets "s" and the resolution box gets "m".
            _cbxSelectTime.Tag = "s";
            ComboBox cbxSelectResolution = Template.FindName("cbxSelectResolution", this) as ComboBox;
            cbxSelectResolution.Tag = "m";
            // Once the bar is found, the percentage is pushed at once, because storage values set
            // before templating found no bar to update.
            _pgbUsage = Template.FindName("pgbStorageUsage", this) as ProgressBar;
            UpdateUsageProgressBarValue();

            // State changes that arrived before templating were skipped, so the current state is
            // applied now.
            OnAcquisitionStateChanged(AcquisitionState);
        }
        #endregion Public Methods

        #region Event Handlers
        /// <summary>
        /// The static callbacks only cast the sender back to this control and forward to an
        /// instance method that does the work.
        /// </summary>
        private static void OnRelaysPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarStatesPanelEmbedded)sender).OnRelaysChanged();
        }

        private void OnRelaysChanged()
        {
            UpdateIsAirconditionRunning();
        }

        private static void OnLidarWarnningsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarStatesPanelEmbedded)sender).OnLidarWarnningsChanged((int)args.NewValue);
        }

        /// <summary>
        /// Only bit 8 of the flags is read; all other bits are ignored here.
        /// </summary>
        private void OnLidarWarnningsChanged(int warnningFlags)
        {
            // For example, flags 0x100 (256) or 0x101 give true, and 0xFF (255) gives false.
            IsLaserTemperatureWarnning = (warnningFlags & (1 << 8)) != 0;
        }

        /// <summary>
        /// The `as` cast turns a null new value into null, which OnAcquisitionStateChanged then
        /// maps to "Unkonwn".
        /// </summary>
        private static void OnAcquisitionStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarStatesPanelEmbedded)sender).OnAcquisitionStateChanged(args.NewValue as LUCItemStatu);
        }

        private void OnAcquisitionStateChanged(LUCItemStatu newState)
        {
            // Before OnApplyTemplate runs, the state is not dropped, because OnApplyTemplate
            // reapplies AcquisitionState.
            if (!_templated) return;
            if (newState == null)
            {
                VisualStateManager.GoToState(this, "Unkonwn", true);
                return;
            }
            // Idle, Initializing and Working each map to the visual state of the same name. Busy
            // maps to "Invalid", and any other ItemStatu falls through to "Unkonwn". The final
            // true argument asks GoToState to run the template's transitions.
            switch (newState.Statu)
            {
                case ItemStatu.Idle:
                    VisualStateManager.GoToState(this, "Idle", true);
                    break;
                case ItemStatu.Initializing:
                    VisualStateManager.GoToState(this, "Initializing", true);
                    break;
                case ItemStatu.Working:
                    VisualStateManager.GoToState(this, "Working", true);
                    break;
                case ItemStatu.Busy:
                    VisualStateManager.GoToState(this, "Invalid", true);
                    break;
                default:
                    VisualStateManager.GoToState(this, "Unkonwn", true);
                    break;
            }
        }

        private static void OnPowerPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarStatesPanelEmbedded)sender).OnPowerChanged();
        }

        /// <summary>
        /// This runs only from the Power callback, so later changes to Voltage alone do not
        /// recompute Current.
        /// </summary>
        private void OnPowerChanged()
        {
            // A voltage reading set by the caller is kept; without one the nominal 24 V supply is
            // used.
            if (Voltage == 0)
                Voltage = 24.0;
            // For example, Power 48 with Voltage 0 first sets Voltage to 24 and then Current to 2.
            // With a caller-set Voltage of 12, Power 48 gives a Current of 4.
            Current = Power / Voltage;
        }

        private static void OnRemoterStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarStatesPanelEmbedded)sender).OnRemoterStateChanged();
        }

        /// <summary>
        /// Losing the connection clears IsAirconditionRunning to null, and reconnecting recomputes
        /// it from the last Relays value.
        /// </summary>
        private void OnRemoterStateChanged()
        {
            UpdateIsAirconditionRunning();
        }

        private static void OnStorageUsageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarStatesPanelEmbedded)sender).UpdateUsageProgressBarValue();
        }
        #endregion Event Handlers

        #region Private Methods
        /// <summary>
        /// Both the Relays and RemoterState callbacks call this method, so the result always
        /// reflects the latest of the two.
        /// </summary>
        private void UpdateIsAirconditionRunning()
        {
            if (RemoterState == DaldaRen.Tools.RemoterState.OnLine)
            {
                // Only the 0x20 bit (bit 5) matters. For example, Relays 0x20 or 0x3F gives true,
                // and 0x1F gives false.
                IsAirconditionRunning = ((Relays & 0x20) != 0);
            }
            else
            {
                // While not OnLine, the Relays value is treated as unknown, whatever bits it
                // holds.
                IsAirconditionRunning = null;
            }
        }
        
        /// <summary>
        /// The progress bar is driven directly instead of through a binding, so this method must
        /// run whenever either storage value or the template changes.
        /// </summary>
        private void UpdateUsageProgressBarValue()
        {
            // This returns early before OnApplyTemplate has located the bar; the call in
            // OnApplyTemplate covers any values set earlier.
            if (_pgbUsage == null) return;
            // This check avoids dividing by zero or showing NaN. The defaults of 0 for both values
            // therefore show an empty bar.
            if (StorageTotalSpace == 0.0 || double.IsNaN(StorageTotalSpace) || double.IsNaN(StorageUsed))
            {
                _pgbUsage.Value = 0;
                return;
            }
            // The value is a percentage. For example, StorageUsed 37.5 and StorageTotalSpace 150
            // give 25. Math.Round rounds midpoints to even by default, so 12.5 becomes 12.
            _pgbUsage.Value = Math.Round(StorageUsed / StorageTotalSpace * 100);
        }
        #endregion Private Methods
    }
}
