/*
 * A WPF templated control that displays numeric readings, a connection state, an acquisition state
 * and a storage percentage, and exposes acquisition parameters and two commands for binding. Most
 * members are plain dependency properties that only the template reads. A few change callbacks
 * derive values: Relays and RemoterState together set IsAirconditionRunning, LaserWarnnings sets
 * IsLaserTemperatureWarnning, StorageUsed and StorageTotalSpace drive the storage ProgressBar, and
 * AcquisitionState selects a visual state. The bar and the visual states exist only after
 * OnApplyTemplate runs. Changes that arrive earlier are kept in the properties and applied again
 * from there.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DaldaRen.Tools;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// Displays the state of the LUC.
    /// </summary>
    [TemplateVisualState(Name = "Idle", GroupName = "AcquisitionState")]
    [TemplateVisualState(Name = "Invalid", GroupName = "AcquisitionState")]
    [TemplateVisualState(Name = "Initializing", GroupName = "AcquisitionState")]
    [TemplateVisualState(Name = "Working", GroupName = "AcquisitionState")]
    [TemplateVisualState(Name = "Unkonwn", GroupName = "AcquisitionState")]
    public class LidarStatesPanelEx : Control
    {
        #region Fields
        /// <summary>
        /// Set once the template is applied. OnAcquisitionStateChanged returns early while it is
        /// false, because the visual states it targets live in the template.
        /// </summary>
        private bool _templated = false;
        private ComboBox _cbxSelectTime;
        private ProgressBar _pgbUsage;

        /// <summary>
        /// FrequencySelections and EnergySelections return these arrays themselves, not copies.
        /// They are not dependency properties, so changing an element raises no change
        /// notification. The defaults of SelectedFrequency (2500) and SelectedEnergy (20) are both
        /// entries here.
        /// </summary>
        private int[] _frequencySelections =
            new int[] { 2000, 2500, 3000, 3500, 4000, 5000, 6000, 7000 };

        private int[] _energySelections =
            new int[] { 10, 20, 50, 100, 500, 1000 };

        #endregion
        #region LidarStatesPanelEx Template Overrides

        /// <summary>
        /// Looks up the named template parts, then reapplies the current storage and acquisition
        /// state. Changes made before the template existed could not reach the progress bar or the
        /// visual states.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Must be set before the call at the end, or OnAcquisitionStateChanged would return
            // without going to any state.
            _templated = true;

            // The template must supply ComboBoxes named cbxSelectTime, cbxSelectEnergy and
            // cbxSelectResolution. If one is missing or of another type, the as-cast yields null
            // and the Tag assignment that follows throws.
            _cbxSelectTime = Template.FindName("cbxSelectTime", this) as ComboBox;
            _cbxSelectTime.Tag = "s";

            ComboBox cbxSelectEnergy = Template.FindName("cbxSelectEnergy", this) as ComboBox;
            cbxSelectEnergy.Tag = "uJ";

            ComboBox cbxSelectResolution = Template.FindName("cbxSelectResolution", this) as ComboBox;
            cbxSelectResolution.Tag = "m";

            // Unlike the ComboBoxes, a missing pgbStorageUsage only leaves _pgbUsage null, and
            // UpdateUsageProgressBarValue then does nothing.
            _pgbUsage = Template.FindName("pgbStorageUsage", this) as ProgressBar;
            // Brings the bar in line with StorageUsed and StorageTotalSpace values that may have
            // been set before the template existed.
            UpdateUsageProgressBarValue();

            // Applies the visual state for whatever AcquisitionState already holds, since its
            // change callback did nothing until _templated became true.
            OnAcquisitionStateChanged(AcquisitionState);
        }

        #endregion Template Overrides
        #region Dependency Properties

        #region StartAcquisition

        ///<summary>
        /// StartAcquisition Dependency Property
        /// </summary>
        public static readonly DependencyProperty StartAcquisitionProperty = DependencyProperty.Register("StartAcquisition",
                typeof(RoutedUICommand), typeof(LidarStatesPanelEx), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the StartAcquisition property.
        /// </summary>
        [Category("Commands")]
        public RoutedUICommand StartAcquisition
        {
            get { return (RoutedUICommand)GetValue(StartAcquisitionProperty); }
            set { SetValue(StartAcquisitionProperty, value); }
        }

        #endregion StartAcquisition

        #region StopAcquisition

        ///<summary>
        /// StopAcquisition Dependency Property
        /// </summary>
        public static readonly DependencyProperty StopAcquisitionProperty = DependencyProperty.Register("StopAcquisition",
                typeof(RoutedUICommand), typeof(LidarStatesPanelEx), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the StopAcquisition property.
        /// </summary>
        [Category("Commands")]
        public RoutedUICommand StopAcquisition
        {
            get { return (RoutedUICommand)GetValue(StopAcquisitionProperty); }
            set { SetValue(StopAcquisitionProperty, value); }
        }

        #endregion StopAcquisition

        #region Running States - Frequency

        /// <summary>
        /// Register the Frequency property.
        /// </summary>
        public static readonly DependencyProperty FrequencyProperty =
            DependencyProperty.Register("Frequency", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Gets or sets the Frequency.
        /// </summary>
        [Category("Running States")]
        public double Frequency
        {
            // Frequency, Energy, Temperature, Humidity and LaserShellTemperature default to NaN
            // until a value is set. This class applies no logic to them.
            get { return (double)GetValue(FrequencyProperty); }
            set { SetValue(FrequencyProperty, value); }
        }

        #endregion

        #region Running States - Energy

        /// <summary>
        /// Register the Energy property.
        /// </summary>
        public static readonly DependencyProperty EnergyProperty =
            DependencyProperty.Register("Energy", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Gets or sets the Energy.
        /// </summary>
        [Category("Running States")]
        public double Energy
        {
            get { return (double)GetValue(EnergyProperty); }
            set { SetValue(EnergyProperty, value); }
        }

        #endregion

        #region Running States - Temperature

        /// <summary>
        /// Register the Temperature property.
        /// </summary>
        public static readonly DependencyProperty TemperatureProperty =
            DependencyProperty.Register("Temperature", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Gets or sets the Temperature.
        /// </summary>
        [Category("Running States")]
        public double Temperature
        {
            get { return (double)GetValue(TemperatureProperty); }
            set { SetValue(TemperatureProperty, value); }
        }

        #endregion

        #region Running States - Humidity

        /// <summary>
        /// Register the Humidity property.
        /// </summary>
        public static readonly DependencyProperty HumidityProperty =
            DependencyProperty.Register("Humidity", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Gets or sets the Humidity.
        /// </summary>
        [Category("Running States")]
        public double Humidity
        {
            get { return (double)GetValue(HumidityProperty); }
            set { SetValue(HumidityProperty, value); }
        }

        #endregion

        #region Running States - LaserShellTemperature

        /// <summary>
        /// Register the LaserShellTemperature property.
        /// </summary>
        public static readonly DependencyProperty LaserShellTemperatureProperty =
            DependencyProperty.Register("LaserShellTemperature", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Gets or sets the LaserShellTemperature.
        /// </summary>
        [Category("Running States")]
        public double LaserShellTemperature
        {
            get { return (double)GetValue(LaserShellTemperatureProperty); }
            set { SetValue(LaserShellTemperatureProperty, value); }
        }

        #endregion

        #region Running States - Relays

        /// <summary>
        /// Register the Relays property.
        /// </summary>
        public static readonly DependencyProperty RelaysProperty =
            DependencyProperty.Register("Relays", typeof(int), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(0, OnRelaysPropertyChanged));

        /// <summary>
        /// WPF invokes this only when Relays actually changes, so setting the same value again does
        /// not recompute anything.
        /// </summary>
        private static void OnRelaysPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LidarStatesPanelEx ctrl = (LidarStatesPanelEx)sender;
            ctrl.OnRelaysChanged();
        }

        private void OnRelaysChanged()
        {
            // Relays and RemoterState both lead to the same update, so IsAirconditionRunning is
            // correct whichever of the two is set last.
            UpdateIsAirconditionRunning();
        }

        /// <summary>
        /// Air conditioning is read from bit 0x20 of Relays, only while connected; otherwise it is
        /// null for unknown. Example: Relays 0x25 gives true and 0x05 gives false. A stale Relays
        /// value is never reported once the connection state leaves OnLine.
        /// </summary>
        private void UpdateIsAirconditionRunning()
        {
            // With the defaults, OffLine and 0, no callback has run and IsAirconditionRunning
            // keeps its registered default of null, which agrees with this rule.
            if (RemoterState == RemoterState.OnLine)
                IsAirconditionRunning = (Relays & 0x20) != 0;
            else IsAirconditionRunning = null;
        }

        /// <summary>
        /// Gets or sets the Relays.
        /// </summary>
        [Category("Running States")]
        public int Relays
        {
            get { return (int)GetValue(RelaysProperty); }
            set { SetValue(RelaysProperty, value); }
        }

        #endregion

        #region Running States - IsAirconditionRunning

        /// <summary>
        /// Register the IsAirconditionRunning property.
        /// </summary>
        public static readonly DependencyProperty IsAirconditionRunningProperty =
            DependencyProperty.Register("IsAirconditionRunning", typeof(bool?), typeof(LidarStatesPanelEx),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the IsAirconditionRunning.
        /// </summary>
        [Category("Running States")]
        public bool? IsAirconditionRunning
        {
            get { return (bool?)GetValue(IsAirconditionRunningProperty); }
            // A derived value. Within this class only UpdateIsAirconditionRunning writes it.
            private set { SetValue(IsAirconditionRunningProperty, value); }
        }

        #endregion

        #region Running States - LidarWarnnings

        /// <summary>
        /// Register the LidarWarnnings property.
        /// </summary>
        public static readonly DependencyProperty LaserWarnningsProperty =
            DependencyProperty.Register("LaserWarnnings", typeof(int), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata((int)0, OnLidarWarnningsPropertyChanged));

        private static void OnLidarWarnningsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LidarStatesPanelEx ctrlc = (LidarStatesPanelEx)sender;
            // NewValue is unboxed to int, which matches the property's registered type.
            ctrlc.OnLidarWarnningsChanged((int)args.NewValue);
        }

        private void OnLidarWarnningsChanged(int warnningFlags)
        {
            // Only bit 0x100 of the flags is read. For example, 0x103 gives true and 0x0FF gives
            // false. The default flags 0 and the default false already agree, so nothing needs to
            // run at startup.
            IsLaserTemperatureWarnning = (warnningFlags & 0x100) != 0;
        }

        /// <summary>
        /// Gets or sets the LidarWarnnings.
        /// </summary>
        [Category("Running States")]
        public int LaserWarnnings
        {
            // The property is registered as LaserWarnnings, and bindings must use that name.
            get { return (int)GetValue(LaserWarnningsProperty); }
            set { SetValue(LaserWarnningsProperty, value); }
        }

        #endregion

        #region Running States - IsLaserTemperatureWarnning

        /// <summary>
        /// Register the IsLaserTemperatureWarnning property.
        /// </summary>
        public static readonly DependencyProperty IsLaserTemperatureWarnningProperty =
            DependencyProperty.Register("IsLaserTemperatureWarnning", typeof(bool), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets or sets the IsLaserTemperatureWarnning.
        /// </summary>
        [Category("Running States")]
        public bool IsLaserTemperatureWarnning
        {
            get { return (bool)GetValue(IsLaserTemperatureWarnningProperty); }
            // A derived value. Within this class only OnLidarWarnningsChanged writes it.
            private set { SetValue(IsLaserTemperatureWarnningProperty, value); }
        }

        #endregion

        #region Running States - AcquisitionState

        /// <summary>
        /// Register the AcquisitionState property.
        /// </summary>
        public static readonly DependencyProperty AcquisitionStateProperty =
            DependencyProperty.Register("AcquisitionState", typeof(LUCItemStatu), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(null, OnAcquisitionStatePropertyChanged));

        private static void OnAcquisitionStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LidarStatesPanelEx ctrl = (LidarStatesPanelEx)sender;
            // The as-cast turns a cleared value into null, which the handler shows as the Unkonwn
            // state.
            ctrl.OnAcquisitionStateChanged(args.NewValue as LUCItemStatu);
        }

        /// <summary>
        /// Maps the state onto the visual states declared on the class, with animated transitions
        /// because useTransitions is true.
        /// </summary>
        private void OnAcquisitionStateChanged(LUCItemStatu newState)
        {
            // Without a template there are no visual states to go to. OnApplyTemplate calls this
            // again once they exist.
            if (!_templated)
                return;

            if (newState == null)
                VisualStateManager.GoToState(this, "Unkonwn", true);
            else
            {
                // Example: a Statu of Working goes to "Working". Any ItemStatu value not listed
                // falls to the default case and shows "Unkonwn", the same as a null state.
                switch (newState.Statu)
                {
                    // ItemStatu.Ok is shown as the "Idle" visual state, not a state named OK.
                    case ItemStatu.Ok:
                        VisualStateManager.GoToState(this, "Idle", true);
                        break;

                    case ItemStatu.Invalid:
                        VisualStateManager.GoToState(this, "Invalid", true);
                        break;

                    case ItemStatu.Initializing:
                        VisualStateManager.GoToState(this, "Initializing", true);
                        break;

                    case ItemStatu.Working:
                        VisualStateManager.GoToState(this, "Working", true);
                        break;

                    default:
                        VisualStateManager.GoToState(this, "Unkonwn", true);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the AcquisitionState.
        /// </summary>
        [Category("Running States")]
        public LUCItemStatu AcquisitionState
        {
            // Defaults to null, which maps to the Unkonwn visual state.
            get { return (LUCItemStatu)GetValue(AcquisitionStateProperty); }
            set { SetValue(AcquisitionStateProperty, value); }
        }

        #endregion

        #region Running States - AcquisitionProgress

        /// <summary>
        /// Register the AcquisitionProgress property.
        /// </summary>
        public static readonly DependencyProperty AcquisitionProgressProperty =
            DependencyProperty.Register("AcquisitionProgress", typeof(int), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Gets or sets the AcquisitionProgress.
        /// </summary>
        [Category("Running States")]
        public int AcquisitionProgress
        {
            get { return (int)GetValue(AcquisitionProgressProperty); }
            // No range is enforced on the progress value here.
            set { SetValue(AcquisitionProgressProperty, value); }
        }

        #endregion

        #region Running States - Power

        /// <summary>
        /// Register the Power property.
        /// </summary>
        public static readonly DependencyProperty PowerProperty =
            DependencyProperty.Register("Power", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(0d));

        /// <summary>
        /// Gets or sets the Power.
        /// </summary>
        [Category("Running States")]
        public double Power
        {
            get { return (double)GetValue(PowerProperty); }
            set { SetValue(PowerProperty, value); }
        }

        #endregion

        #region Running States - UsedTime

        /// <summary>
        /// Register the UsedTime property.
        /// </summary>
        public static readonly DependencyProperty UsedTimeProperty =
            DependencyProperty.Register("UsedTime", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(0d));

        /// <summary>
        /// Gets or sets the UsedTime.
        /// </summary>
        [Category("Running States")]
        public double UsedTime
        {
            get { return (double)GetValue(UsedTimeProperty); }
            set { SetValue(UsedTimeProperty, value); }
        }

        #endregion

        #region Connection - RemoterState

        /// <summary>
        /// Register the RemoterState property.
        /// </summary>
        public static readonly DependencyProperty RemoterStateProperty =
            DependencyProperty.Register("RemoterState", typeof(RemoterState), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(RemoterState.OffLine, OnRemoterStatePropertyChanged));

        private static void OnRemoterStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LidarStatesPanelEx ctrl = (LidarStatesPanelEx)sender;
            // A connection change recomputes IsAirconditionRunning from the current Relays. Going
            // OnLine reports a Relays value that is already set, and leaving OnLine turns the
            // result back to null.
            ctrl.OnRemoterStateChanged();
        }

        private void OnRemoterStateChanged()
        {
            UpdateIsAirconditionRunning();
        }

        /// <summary>
        /// Gets or sets the RemoterState.
        /// </summary>
        [Category("Connection")]
        public RemoterState RemoterState
        {
            // Defaults to OffLine, so IsAirconditionRunning stays null until the connection is
            // reported OnLine.
            get { return (RemoterState)GetValue(RemoterStateProperty); }
            set { SetValue(RemoterStateProperty, value); }
        }

        #endregion

        #region Parameters - AcquisitionTimeSelections

        /// <summary>
        /// Register the AcquisitionTimeSelections property.
        /// </summary>
        public static readonly DependencyProperty AcquisitionTimeSelectionsProperty =
            DependencyProperty.Register("AcquisitionTimeSelections", typeof(double[]), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(new double[] { 180, 60, 30, 10 }));

        /// <summary>
        /// Gets or sets the AcquisitionTimeSelections.
        /// </summary>
        [Category("Parameters")]
        public double[] AcquisitionTimeSelections
        {
            // The default array in the metadata is a single instance shared by every
            // LidarStatesPanelEx that has not set its own value. AcquisitionTime's default of 180
            // is its first entry.
            get { return (double[])GetValue(AcquisitionTimeSelectionsProperty); }
            set { SetValue(AcquisitionTimeSelectionsProperty, value); }
        }

        #endregion

        #region Parameters - ResolutionSelections

        /// <summary>
        /// Register the ResolutionSelections property.
        /// </summary>
        public static readonly DependencyProperty ResolutionSelectionsProperty =
            DependencyProperty.Register("ResolutionSelections", typeof(float[]), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the ResolutionSelections.
        /// </summary>
        [Category("Parameters")]
        public float[] ResolutionSelections
        {
            // Defaults to null, unlike AcquisitionTimeSelections, so no resolution options exist
            // until a caller assigns an array.
            get { return (float[])GetValue(ResolutionSelectionsProperty); }
            set { SetValue(ResolutionSelectionsProperty, value); }
        }

        #endregion

        #region Parameters - FrequencySelections

        /// <summary>
        /// Gets the FrequencySelections.
        /// </summary>
        [Category("Parameters")]
        public int[] FrequencySelections
        {
            // Returns the field's array itself, so a caller that writes into it changes the
            // control's option list.
            get { return _frequencySelections; }
        }

        #endregion

        #region Parameters - SelectedFrequency

        /// <summary>
        /// Register the SelectedFrequency property.
        /// </summary>
        public static readonly DependencyProperty SelectedFrequencyProperty =
            DependencyProperty.Register("SelectedFrequency", typeof(int), typeof(LidarStatesPanelEx),
            new FrameworkPropertyMetadata(2500));

        /// <summary>
        /// Gets or sets the SelectedFrequency.
        /// </summary>
        [Category("Parameters")]
        public int SelectedFrequency
        {
            // The default 2500 is one of the FrequencySelections entries. Nothing in this class
            // keeps a value that is set later within that list.
            get { return (int)GetValue(SelectedFrequencyProperty); }
            set { SetValue(SelectedFrequencyProperty, value); }
        }

        #endregion

        #region Parameters - EnergySelections

        /// <summary>
        /// Gets the EnergySelections.
        /// </summary>
        [Category("Parameters")]
        public int[] EnergySelections
        {
            get { return _energySelections; }
        }

        #endregion

        #region Parameters - SelectedEnergy

        /// <summary>
        /// Register the SelectedEnergy property.
        /// </summary>
        public static readonly DependencyProperty SelectedEnergyProperty =
            DependencyProperty.Register("SelectedEnergy", typeof(int), typeof(LidarStatesPanelEx),
            new FrameworkPropertyMetadata(20));

        /// <summary>
        /// Gets or sets the SelectedEnergy.
        /// </summary>
        [Category("Parameters")]
        public int SelectedEnergy
        {
            // The default 20 is one of the EnergySelections entries. As with SelectedFrequency, a
            // value that is set later is not checked against the list.
            get { return (int)GetValue(SelectedEnergyProperty); }
            set { SetValue(SelectedEnergyProperty, value); }
        }

        #endregion

        #region Parameters - EnergyFactor

        /// <summary>
        /// Register the EnergyFactor property.
        /// </summary>
        public static readonly DependencyProperty EnergyFactorProperty =
            DependencyProperty.Register("EnergyFactor", typeof(double), typeof(LidarStatesPanelEx),
            new FrameworkPropertyMetadata(1.0));

        /// <summary>
        /// Gets or sets the EnergyFactor.
        /// </summary>
        [Category("Parameters")]
        public double EnergyFactor
        {
            get { return (double)GetValue(EnergyFactorProperty); }
            set { SetValue(EnergyFactorProperty, value); }
        }

        #endregion

        #region Parameters - AcquisitionTime

        /// <summary>
        /// Register the AcquisitionTime property.
        /// </summary>
        public static readonly DependencyProperty AcquisitionTimeProperty =
            DependencyProperty.Register("AcquisitionTime", typeof(double), typeof(LidarStatesPanelEx),
            new FrameworkPropertyMetadata(180.0));

        /// <summary>
        /// Gets or sets the AcquisitionTime.
        /// </summary>
        [Category("Parameters")]
        public double AcquisitionTime
        {
            // Defaults to 180, the first of the default AcquisitionTimeSelections. Nothing here
            // keeps it within that list.
            get { return (double)GetValue(AcquisitionTimeProperty); }
            set { SetValue(AcquisitionTimeProperty, value); }
        }

        #endregion

        #region Parameters - Resolution

        /// <summary>
        /// Register the Resolution property.
        /// </summary>
        public static readonly DependencyProperty ResolutionProperty =
            DependencyProperty.Register("Resolution", typeof(float), typeof(LidarStatesPanelEx),
            new FrameworkPropertyMetadata(15.0f));

        /// <summary>
        /// Gets or sets the Resolution.
        /// </summary>
        [Category("Parameters")]
        public float Resolution
        {
            // The registered default must be a float literal (15.0f) because the property type is
            // float. A double default would make Register throw when the type initializes.
            get { return (float)GetValue(ResolutionProperty); }
            set { SetValue(ResolutionProperty, value); }
        }

        #endregion

        #region StorageUsed

        /// <summary>
        /// Register the StorageUsed property.
        /// </summary>
        public static readonly DependencyProperty StorageUsedProperty =
            DependencyProperty.Register("StorageUsed", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(0d, OnStorageUsageChanged));

        /// <summary>
        /// Gets or sets the StorageUsed.
        /// </summary>
        public double StorageUsed
        {
            // Shares OnStorageUsageChanged with StorageTotalSpace, so setting either recomputes
            // the bar.
            get { return (double)GetValue(StorageUsedProperty); }
            set { SetValue(StorageUsedProperty, value); }
        }

        #endregion

        #region StorageTotalSapce

        /// <summary>
        /// Register the StorageTotalSpace property.
        /// </summary>
        public static readonly DependencyProperty StorageTotalSpaceProperty =
            DependencyProperty.Register("StorageTotalSpace", typeof(double), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(0d, OnStorageUsageChanged));

        /// <summary>
        /// Gets or sets the StorageTotalSpace.
        /// </summary>
        public double StorageTotalSpace
        {
            get { return (double)GetValue(StorageTotalSpaceProperty); }
            set { SetValue(StorageTotalSpaceProperty, value); }
        }

        /// <summary>
        /// A change to either storage property recomputes the percentage from the current values of
        /// both.
        /// </summary>
        private static void OnStorageUsageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            LidarStatesPanelEx ctrl = (LidarStatesPanelEx)sender;
            ctrl.UpdateUsageProgressBarValue();
        }

        /// <summary>
        /// Sets the bar to the used share as a whole percentage. Before the template supplies the
        /// bar, it does nothing.
        /// </summary>
        private void UpdateUsageProgressBarValue()
        {
            if (_pgbUsage == null)
                return;

            // A zero or NaN total, or a NaN used value, shows 0 instead of Infinity or NaN.
            // Example: 37.5 used of 120 gives 31.25, which rounds to 31. 1 of 8 gives 12.5, and
            // Math.Round's default round-to-even makes it 12. A used value above the total yields
            // more than 100, which the ProgressBar coerces to its Maximum.
            if (StorageTotalSpace == 0 || double.IsNaN(StorageTotalSpace) || double.IsNaN(StorageUsed))
                _pgbUsage.Value = 0;
            else _pgbUsage.Value = Math.Round(StorageUsed / StorageTotalSpace * 100);
        }

        #endregion StorageTotalSapce

        #region UseVoltageForEnergy

        /// <summary>
        /// Register the UseVoltageForEnergy property.
        /// </summary>
        public static readonly DependencyProperty UseVoltageForEnergyProperty =
            DependencyProperty.Register("UseVoltageForEnergy", typeof(bool), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets or sets the UseVoltageForEnergy.
        /// </summary>
        public bool UseVoltageForEnergy
        {
            get { return (bool)GetValue(UseVoltageForEnergyProperty); }
            set { SetValue(UseVoltageForEnergyProperty, value); }
        }

        #endregion UseVoltageForEnergy

        #region UseFactorForEnergy

        /// <summary>
        /// Register the UseFactorForEnergy property.
        /// </summary>
        public static readonly DependencyProperty UseFactorForEnergyProperty =
            DependencyProperty.Register("UseFactorForEnergy", typeof(bool), typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets or sets the UseFactorForEnergy.
        /// </summary>
        public bool UseFactorForEnergy
        {
            get { return (bool)GetValue(UseFactorForEnergyProperty); }
            set { SetValue(UseFactorForEnergyProperty, value); }
        }

        #endregion

        #endregion Dependency Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LidarStatesPanelEx"/> class.
        /// </summary>
        public LidarStatesPanelEx()
        {
        }

        /// <summary>
        /// OnApplyTemplate depends on the template in this default style containing the named parts
        /// it looks up.
        /// </summary>
        static LidarStatesPanelEx()
        {
            // This OverrideMetadata call tells the system that this element wants to provide
            // a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LidarStatesPanelEx),
                new FrameworkPropertyMetadata(typeof(LidarStatesPanelEx)));
        }

        #endregion Constructors
    }
}
