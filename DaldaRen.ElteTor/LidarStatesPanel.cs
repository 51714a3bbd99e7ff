/*
 * Builds a lookless lidar status panel whose template binds to its dependency properties: sensor
 * readings, command slots, acquisition parameters and storage figures. Some inputs are turned into
 * derived read-only properties through change callbacks. Relays and RemoterState together give
 * IsAirconditionRunning, and LaserWarnnings gives IsLaserTemperatureWarnning. AcquisitionState
 * drives the AcquisitionState visual-state group, and StorageUsed and StorageTotalSpace drive a
 * template progress bar. Visual states and the progress bar are only touched after OnApplyTemplate
 * has run. That call then replays the current values, so anything set before templating still
 * shows.
 */
using DaldaRen.Tools;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace DaldaRen.ElteTor
{
    /// <summary>
    /// These are the states the template must define. OnAcquisitionStateChanged passes these exact
    /// names to VisualStateManager.GoToState, so a renamed state in the template silently stops
    /// changing.
    /// </summary>
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Idle")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Invalid")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Initializing")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Working")]
    [TemplateVisualState(GroupName = "AcquisitionState", Name = "Unkonwn")]
    public class LidarStatesPanel : Control
    {
        /// <summary>
        /// Set from named template parts in OnApplyTemplate. _pgbUsage stays null until then, and
        /// UpdateUsageProgressBarValue checks for that.
        /// </summary>
        private ComboBox _cbxSelectTime;
        private ProgressBar _pgbUsage;

        static LidarStatesPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LidarStatesPanel), new FrameworkPropertyMetadata(typeof(LidarStatesPanel)));
        }

        public override void OnApplyTemplate()
        {
            // Set first so that the OnAcquisitionStateChanged replay at the end of this method is
            // not skipped by its own templated check.
            _templated = true;
            // The template must contain parts with these names. Each combo box only gets a short
            // text Tag, which is set here and nowhere else in this class.
            _cbxSelectTime = this.Template.FindName("cbxSelectTime", this) as ComboBox;
            _cbxSelectTime.Tag = "s";
            ComboBox cbxSelectRes = this.Template.FindName("cbxSelectResolution", this) as ComboBox;
            cbxSelectRes.Tag = "m";
            _pgbUsage = (Template.FindName("pgbStorageUsage", this) as ProgressBar);
            // Storage values may have been set before the bar existed, so its value is computed
            // once here.
            UpdateUsageProgressBarValue();

            // Visual-state changes before templating were ignored, so the current state is applied
            // now.
            OnAcquisitionStateChanged(this.AcquisitionState);
        }

        #region Commands
        /// <summary>
        /// The panel holds the commands but never invokes them. Both default to null until the host
        /// assigns them for the template's buttons to bind.
        /// </summary>
        [Category("Commands")]
        public RoutedUICommand StartAcquisition
        {
            get { return (RoutedUICommand)GetValue(StartAcquisitionProperty); }
            set { SetValue(StartAcquisitionProperty, value); }
        }
        public static readonly DependencyProperty StartAcquisitionProperty =
            DependencyProperty.Register("StartAcquisition", typeof(RoutedUICommand), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(null));

        [Category("Commands")]
        public RoutedUICommand StopAcquisition
        {
            get { return (RoutedUICommand)GetValue(StopAcquisitionProperty); }
            set { SetValue(StopAcquisitionProperty, value); }
        }
        public static readonly DependencyProperty StopAcquisitionProperty =
            DependencyProperty.Register("StopAcquisition", typeof(RoutedUICommand), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(null));
        #endregion Commands

        #region Running State Photoelectrics
        /// <summary>
        /// These readings default to NaN rather than 0, which marks a value that has never been
        /// set.
        /// </summary>
        [Category("Running States")]
        public double Frequency
        {
            get { return (double)GetValue(FrequencyProperty); }
            set { SetValue(FrequencyProperty, value); }
        }
        public static readonly DependencyProperty FrequencyProperty =
            DependencyProperty.Register("Frequency", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(double.NaN));

        [Category("Running States")]
        public double Energy
        {
            get { return (double)GetValue(EnergyProperty); }
            set { SetValue(EnergyProperty, value); }
        }
        public static readonly DependencyProperty EnergyProperty =
            DependencyProperty.Register("Energy", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(double.NaN));

        [Category("Running States")]
        public double Temperature
        {
            get { return (double)GetValue(TemperatureProperty); }
            set { SetValue(TemperatureProperty, value); }
        }
        public static readonly DependencyProperty TemperatureProperty =
            DependencyProperty.Register("Temperature", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(double.NaN));

        [Category("Running States")]
        public double Humidity
        {
            get { return (double)GetValue(HumidityProperty); }
            set { SetValue(HumidityProperty, value); }
        }
        public static readonly DependencyProperty HumidityProperty =
            DependencyProperty.Register("Humidity", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(double.NaN));

        [Category("Running States")]
        public double LaserShellTemperature
        {
            get { return (double)GetValue(LaserShellTemperatureProperty); }
            set { SetValue(LaserShellTemperatureProperty, value); }
        }
        public static readonly DependencyProperty LaserShellTemperatureProperty =
            DependencyProperty.Register("LaserShellTemperature", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(double.NaN));

        [Category("Running States")]
        public int Relays
        {
            get { return (int)GetValue(RelaysProperty); }
            set { SetValue(RelaysProperty, value); }
        }
        /// <summary>
        /// Relays is a bit field. The change callback only fires when the value really changes, so
        /// the same value set twice does no recomputation.
        /// </summary>
        public static readonly DependencyProperty RelaysProperty =
            DependencyProperty.Register("Relays", typeof(int), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnRelaysPropertyChanged)));

        private static void OnRelaysPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as LidarStatesPanel).OnRelaysChanged();
        }
        private void OnRelaysChanged()
        {
            // IsAirconditionRunning depends on both Relays and RemoterState, so this method is
            // called from both change callbacks.
            UpdateIsAirconditionRunning();
        }

        /// <summary>
        /// Air conditioning is known only while the remoter is in OnLine; in any other state
        /// it is null rather than false. Example: Relays = 0x21 with OnLine gives true,
        /// because bit 0x20 is set.
        /// </summary>
        private void UpdateIsAirconditionRunning()
        {
            if (this.RemoterState == RemoterState.OnLine)
                IsAirconditionRunning = (Relays & 0x20) != 0;
            else
                IsAirconditionRunning = null;
        }

        [Category("Running States")]
        public bool? IsAirconditionRunning
        {
            get { return (bool?)GetValue(IsAirconditionRunningProperty); }
            private set { SetValue(IsAirconditionRunningProperty, value); }
        }
        /// <summary>
        /// Registered with a plain Register call, so outside code can still set it through
        /// SetValue. It is also overwritten on the next Relays or RemoterState change.
        /// </summary>
        public static readonly DependencyProperty IsAirconditionRunningProperty =
            DependencyProperty.Register("IsAirconditionRunning", typeof(bool?), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(null));

        [Category("Running States")]
        public int LaserWarnnings
        {
            get { return (int)GetValue(LaserWarnningsProperty); }
            set { SetValue(LaserWarnningsProperty, value); }
        }
        /// <summary>
        /// Starts at 0, which matches the false default of IsLaserTemperatureWarnning. The derived
        /// flag is therefore only written once a real change arrives.
        /// </summary>
        public static readonly DependencyProperty LaserWarnningsProperty =
            DependencyProperty.Register("LaserWarnnings", typeof(int), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(0, OnLidarWarnningsPropertyChanged));

        private static void OnLidarWarnningsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as LidarStatesPanel).OnLidarWarnningsChanged((int)args.NewValue);
        }

        private void OnLidarWarnningsChanged(int warnningFlags)
        {
            // Only bit 0x100 is tested. Example: 0x104 gives true and 0x004 gives false. Other
            // bits are kept in LaserWarnnings but not exposed here.
            IsLaserTemperatureWarnning = (warnningFlags & 0x100) != 0;
        }

        [Category("Running States")]
        public bool IsLaserTemperatureWarnning
        {
            get { return (bool)GetValue(IsLaserTemperatureWarnningProperty); }
            private set { SetValue(IsLaserTemperatureWarnningProperty, value); }
        }
        public static readonly DependencyProperty IsLaserTemperatureWarnningProperty =
            DependencyProperty.Register("IsLaserTemperatureWarnning", typeof(bool), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(false));
        #endregion Running State Photoelectrics

        #region Running State Controls

        [Category("Running States")]
        public LUCItemStatu AcquisitionState
        {
            get { return (LUCItemStatu)GetValue(AcquisitionStateProperty); }
            set { SetValue(AcquisitionStateProperty, value); }
        }
        /// <summary>
        /// Defaults to null, which the change handler shows as the Unkonwn visual state.
        /// </summary>
        public static readonly DependencyProperty AcquisitionStateProperty =
            DependencyProperty.Register("AcquisitionState", typeof(LUCItemStatu), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(null, OnAcquisitionStatePropertyChanged));

        private static void OnAcquisitionStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as LidarStatesPanel).OnAcquisitionStateChanged(args.NewValue as LUCItemStatu);
        }

        private void OnAcquisitionStateChanged(LUCItemStatu newState)
        {
            // Before templating, GoToState has no states to work on. OnApplyTemplate calls this
            // again with the current value.
            if (!_templated)
                return;
            if (newState == null)
                VisualStateManager.GoToState(this, "Unkonwn", true);
            else
            {
                // The switch maps status values to states: Idle to Idle, Invalid to Invalid, Error
                // to Initializing and Busy to Working. Any other value falls to Unkonwn. The last
                // true argument lets the template animate the transition.
                switch (newState.Statu)
                {
                    case DaldaRen.Tools.ItemStatu.Idle:
                        VisualStateManager.GoToState(this, "Idle", true);
                        break;
                    case DaldaRen.Tools.ItemStatu.Invalid:
                        VisualStateManager.GoToState(this, "Invalid", true);
                        break;
                    case DaldaRen.Tools.ItemStatu.Error:
                        VisualStateManager.GoToState(this, "Initializing", true);
                        break;
                    case DaldaRen.Tools.ItemStatu.Busy:
                        VisualStateManager.GoToState(this, "Working", true);
                        break;
                    default:
                        VisualStateManager.GoToState(this, "Unkonwn", true);
                        break;
                }
            }
        }

        [Category("Running States")]
        public int AcquisitionProgress
        {
            get { return (int)GetValue(AcquisitionProgressProperty); }
            set { SetValue(AcquisitionProgressProperty, value); }
        }
        public static readonly DependencyProperty AcquisitionProgressProperty =
            DependencyProperty.Register("AcquisitionProgress", typeof(int), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(0));


        [Category("Running States")]
        public double Power
        {
            get { return (double)GetValue(PowerProperty); }
            set { SetValue(PowerProperty, value); }
        }
        public static readonly DependencyProperty PowerProperty =
            DependencyProperty.Register("Power", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(0.0));


        [Category("Running States")]
        public double UsedTime
        {
            get { return (double)GetValue(UsedTimeProperty); }
            set { SetValue(UsedTimeProperty, value); }
        }
        public static readonly DependencyProperty UsedTimeProperty =
            DependencyProperty.Register("UsedTime", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(0.0));

        [Category("Connection")]
        public RemoterState RemoterState
        {
            get { return (RemoterState)GetValue(RemoterStateProperty); }
            set { SetValue(RemoterStateProperty, value); }
        }
        /// <summary>
        /// Defaults to OffLine, so IsAirconditionRunning stays null until the remoter is set to
        /// OnLine.
        /// </summary>
        public static readonly DependencyProperty RemoterStateProperty =
            DependencyProperty.Register("RemoterState", typeof(RemoterState), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(RemoterState.OffLine, OnRemoterStatePropertyChanged));

        private static void OnRemoterStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as LidarStatesPanel).OnRemoterStateChanged();
        }
        private void OnRemoterStateChanged()
        {
            UpdateIsAirconditionRunning();
        }

        #endregion Running State Controls

        #region Parameter selections

        [Category("Parameters")]
        public double[] AcquisitionTimeSelections
        {
            get { return (double[])GetValue(AcquisitionTimeSelectionsProperty); }
            set { SetValue(AcquisitionTimeSelectionsProperty, value); }
        }
        /// <summary>
        /// A default value set in metadata is one array shared by every instance. Changing its
        /// elements in place affects every panel still using the default.
        /// </summary>
        public static readonly DependencyProperty AcquisitionTimeSelectionsProperty =
            DependencyProperty.Register("AcquisitionTimeSelections", typeof(double[]), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(new double[] { 180, 60, 30, 10 }));

        [Category("Parameters")]
        public float[] ResolutionSelections
        {
            get { return (float[])GetValue(ResolutionSelectionsProperty); }
            set { SetValue(ResolutionSelectionsProperty, value); }
        }
        /// <summary>
        /// No default list is given. The template gets null until the host supplies the resolution
        /// choices.
        /// </summary>
        public static readonly DependencyProperty ResolutionSelectionsProperty =
            DependencyProperty.Register("ResolutionSelections", typeof(float[]), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// A plain field with a get-only property, not a dependency property. The list is fixed per
        /// instance and sends no change notification.
        /// </summary>
        private int[] _frequencySelections = new int[] { 2000, 2500, 3000, 3500, 4000, 5000, 6000, 7000 };
        [Category("Parameters")]
        public int[] FrequencySelections
        {
            get { return _frequencySelections; }
        }

        [Category("Parameters")]
        public int SelectedFrequency
        {
            get { return (int)GetValue(SelectedFrequencyProperty); }
            set { SetValue(SelectedFrequencyProperty, value); }
        }
        /// <summary>
        /// The default of 2500 is one of the FrequencySelections entries. AcquisitionTime's default
        /// of 180.0 is likewise the first AcquisitionTimeSelections entry.
        /// </summary>
        public static readonly DependencyProperty SelectedFrequencyProperty =
            DependencyProperty.Register("SelectedFrequency", typeof(int), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(2500));

        [Category("Parameters")]
        public double AcquisitionTime
        {
            get { return (double)GetValue(AcquisitionTimeProperty); }
            set { SetValue(AcquisitionTimeProperty, value); }
        }
        public static readonly DependencyProperty AcquisitionTimeProperty =
            DependencyProperty.Register("AcquisitionTime", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(180.0));

        [Category("Parameters")]
        public float Resolution
        {
            get { return (float)GetValue(ResolutionProperty); }
            set { SetValue(ResolutionProperty, value); }
        }
        /// <summary>
        /// The default of 15 is not checked against ResolutionSelections, which is null by default.
        /// </summary>
        public static readonly DependencyProperty ResolutionProperty =
            DependencyProperty.Register("Resolution", typeof(float), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(15f));

        #endregion Parameter selections

        #region Storage

        public double StorageUsed
        {
            get { return (double)GetValue(StorageUsedProperty); }
            set { SetValue(StorageUsedProperty, value); }
        }
        /// <summary>
        /// Both storage properties share one callback, so a change to either one recomputes the
        /// percentage.
        /// </summary>
        public static readonly DependencyProperty StorageUsedProperty =
            DependencyProperty.Register("StorageUsed", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnStorageUsageChanged)));

        public double StorageTotalSpace
        {
            get { return (double)GetValue(StorageTotalSpaceProperty); }
            set { SetValue(StorageTotalSpaceProperty, value); }
        }
        public static readonly DependencyProperty StorageTotalSpaceProperty =
            DependencyProperty.Register("StorageTotalSpace", typeof(double), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnStorageUsageChanged)));

        private static void OnStorageUsageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as LidarStatesPanel).UpdateUsageProgressBarValue();
        }

        /// <summary>
        /// Writes a whole-number percentage of used space into the progress bar. Example: 30 used
        /// of 120 total gives 25, and 1 of 3 gives 33.333…, which Math.Round makes 33. Midpoints
        /// round to even, so 37.5 becomes 38.
        /// </summary>
        private void UpdateUsageProgressBarValue()
        {
            // Storage can change before the template supplies the bar. OnApplyTemplate calls this
            // method again once the bar exists.
            if (_pgbUsage == null)
                return;
            // A total of zero or NaN, or a used value of NaN, shows 0 instead of dividing into NaN
            // or infinity. A used value larger than the total is not clamped here.
            if ((StorageTotalSpace == 0 || double.IsNaN(StorageTotalSpace)) || double.IsNaN(StorageUsed))
                _pgbUsage.Value = 0;
            else
                _pgbUsage.Value = Math.Round(StorageUsed / StorageTotalSpace * 100);
        }
        #endregion StoragePanel

        #region Tools

        /// <summary>
        /// No code in this class reads this flag. It is exposed only as a bindable switch.
        /// </summary>
        public bool UseVoltageForEnergy
        {
            get { return (bool)GetValue(UseVoltageForEnergyProperty); }
            set { SetValue(UseVoltageForEnergyProperty, value); }
        }
        public static readonly DependencyProperty UseVoltageForEnergyProperty =
            DependencyProperty.Register("UseVoltageForEnergy", typeof(bool), typeof(LidarStatesPanel), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Becomes true in OnApplyTemplate and is never reset. Only OnAcquisitionStateChanged
        /// checks it.
        /// </summary>
        private bool _templated = false;

        #endregion Tools
    }
}
