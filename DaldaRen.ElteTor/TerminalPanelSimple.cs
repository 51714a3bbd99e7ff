/*
 * A simpler version of the terminal panel with no template parts, no events and no ShowLogo
 * property: it only stores ProductName, HostURL, RemoterState and IsRemoterActived and turns the
 * last two into a state of the "RemotorStates" visual group. Changes to either RemoterState or
 * IsRemoterActived call UpdateState, which chooses among Offline, Connecting and OnLine with the
 * same mapping as the full panel, but touches no controls.
 */
using System.Windows;
using System.Windows.Controls;
using DaldaRen.Tools;

namespace DaldaRen.ElteTor
{
    [TemplateVisualState(Name = "OnLine", GroupName = "RemotorStates")]
    [TemplateVisualState(Name = "Connecting", GroupName = "RemotorStates")]
    [TemplateVisualState(Name = "Offline", GroupName = "RemotorStates")]

    public class TerminalPanelSimple : Control
    {
        public static readonly DependencyProperty ProductNameProperty =
            DependencyProperty.Register("ProductName", typeof(string), typeof(TerminalPanelSimple),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty HostURLProperty =
            DependencyProperty.Register("HostURL", typeof(string), typeof(TerminalPanelSimple),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default is the enum's zero value; each change reruns UpdateState.
        /// </summary>
        public static readonly DependencyProperty RemoterStateProperty =
            DependencyProperty.Register("RemoterState", typeof(RemoterState), typeof(TerminalPanelSimple),
            new FrameworkPropertyMetadata(default(RemoterState),
                OnRemoterStatePropertyChanged));

        /// <summary>
        /// Unlike the full panel, this callback goes straight to UpdateState, so it leaves the
        /// Connect/Disconnect group untouched.
        /// </summary>
        public static readonly DependencyProperty IsRemoterActivedProperty =
            DependencyProperty.Register("IsRemoterActived", typeof(bool), typeof(TerminalPanelSimple),
            new FrameworkPropertyMetadata(false, OnIsRemoterActivedPropertyChanged));


        /// <summary>
        /// Tells WPF to use the default style keyed by this type, which supplies the template with
        /// the visual states.
        /// </summary>
        static TerminalPanelSimple()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TerminalPanelSimple),
                new FrameworkPropertyMetadata(typeof(TerminalPanelSimple)));
        }

        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        public string HostURL
        {
            get { return (string)GetValue(HostURLProperty); }
            set { SetValue(HostURLProperty, value); }
        }

        public RemoterState RemoterState
        {
            get { return (RemoterState)GetValue(RemoterStateProperty); }
            set { SetValue(RemoterStateProperty, value); }
        }

        private static void OnRemoterStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as TerminalPanelSimple).UpdateState();
        }

        public bool IsRemoterActived
        {
            get { return (bool)GetValue(IsRemoterActivedProperty); }
            set { SetValue(IsRemoterActivedProperty, value); }
        }

        /// <summary>
        /// No null guard is needed here: with no template applied, GoToState returns false and
        /// changes nothing.
        /// </summary>
        private static void OnIsRemoterActivedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as TerminalPanelSimple).UpdateState();
        }

        /// <summary>
        /// Chooses Connect or Disconnect from IsRemoterActived, then refreshes the RemotorStates
        /// group.
        /// </summary>
        private void OnIsRemoterActivedChanged()
        {
            if (IsRemoterActived)
                VisualStateManager.GoToState(this, "Disconnect", true);
            else
                VisualStateManager.GoToState(this, "Connect", true);

            UpdateState();
        }

        /// <summary>
        /// Trace: OffLine+active gives Connecting, OffLine+inactive gives Offline, OnLine gives
        /// OnLine and Connecting gives Connecting, whatever the value of IsRemoterActived.
        /// </summary>
        private void UpdateState()
        {
            switch (RemoterState)
            {
                case RemoterState.OffLine:
                    // An offline but active remoter is still trying to connect, so it shows
                    // Connecting instead of Offline.
                    if (IsRemoterActived)
                    {

                        VisualStateManager.GoToState(this, "Connecting", true);
                    }
                    else
                    {

                        VisualStateManager.GoToState(this, "Offline", true);
                    }
                    break;
                case RemoterState.OnLine:

                    VisualStateManager.GoToState(this, "OnLine", true);
                    break;
                case RemoterState.Connecting:
                    VisualStateManager.GoToState(this, "Connecting", true);
                    break;
                // Other enum values keep whichever visual state was last set.
                default:
                    break;
            }
        }
    }
}
