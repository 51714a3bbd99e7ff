/*
 * Defines a lookless detection-mode selector and the event arguments it raises. Changing Mode,
 * whether by binding or by the template, fires the dependency-property callback. That callback
 * raises DetectModeChanged with the old and new mode. AcquisitionStatu sets the RunningState
 * visual group: no status or an Idle status shows Idle, and anything else shows Running. The
 * visual state is applied again when the template is applied, so a status set before templating
 * still shows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DaldaRen.Tools;

namespace DaldaRen.ElteTor
{
    [TemplateVisualState(GroupName = "RunningState", Name = "Idle")]
    [TemplateVisualState(GroupName = "RunningState", Name = "Running")]
    public class OperationModeSelector : Control
    {
        static OperationModeSelector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OperationModeSelector), new FrameworkPropertyMetadata(typeof(OperationModeSelector)));
        }

        /// <summary>
        /// GoToState before templating has no effect, so the current status is replayed here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            OnAcquisitionStatuChanged();
        }

        public DetectMode Mode
        {
            get { return (DetectMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }
        /// <summary>
        /// Defaults to Fixed. The callback only runs on a real change, so setting the mode it
        /// already has raises no event.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(DetectMode), typeof(OperationModeSelector), new FrameworkPropertyMetadata(DetectMode.Fixed, ModePropertyChanged));

        public event EventHandler<DetectModeChangedEventArgs> DetectModeChanged;

        private static void ModePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as OperationModeSelector).OnModeChanged((DetectMode)args.OldValue, (DetectMode)args.NewValue);
        }

        private void OnModeChanged(DetectMode oldMode, DetectMode newMode)
        {
            // Checking for null first means no event is raised when there are no subscribers.
            // Handlers run synchronously inside the property change.
            if (this.DetectModeChanged != null)
                this.DetectModeChanged(this, new DetectModeChangedEventArgs() { OldMode = oldMode, NewMode = newMode });
        }

        public LUCItemStatu AcquisitionStatu
        {
            get { return (LUCItemStatu)GetValue(AcquisitionStatuProperty); }
            set { SetValue(AcquisitionStatuProperty, value); }
        }
        public static readonly DependencyProperty AcquisitionStatuProperty =
            DependencyProperty.Register("AcquisitionStatu", typeof(LUCItemStatu), typeof(OperationModeSelector), new FrameworkPropertyMetadata(null, OnAcquisitionStatuPropertyChanged));

        private static void OnAcquisitionStatuPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as OperationModeSelector).OnAcquisitionStatuChanged();
        }

        private void OnAcquisitionStatuChanged()
        {
            // A null status is treated the same as Idle. Every other Statu value, including
            // errors, shows Running.
            if (AcquisitionStatu == null || AcquisitionStatu.Statu == ItemStatu.Idle)
                VisualStateManager.GoToState(this, "Idle", true);
            else
                VisualStateManager.GoToState(this, "Running", true);
        }

    }

    /// <summary>
    /// Carries both modes so handlers can compare the mode before and after the change without
    /// keeping their own copy.
    /// </summary>
    public class DetectModeChangedEventArgs : EventArgs
    {
        public DetectMode OldMode { get; set; }
        public DetectMode NewMode { get; set; }
    }
}
