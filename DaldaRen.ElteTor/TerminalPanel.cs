/*
 * A templated WPF control that pairs a host-address edit box with a connect/disconnect button and
 * maps two inputs, RemoterState and IsRemoterActived, onto visual states, button text and which
 * parts accept input. OnApplyTemplate looks up the two template parts, hooks the button's Click
 * and the box's KeyDown, then applies the current state, because property callbacks that fire
 * before then skip the refresh. A click, or Enter with non-empty text, runs DoChangeHost, which
 * disables the button and raises RequestChangedHost asking either to activate with the typed host
 * or to deactivate. The button is enabled again only when a later change to IsRemoterActived or
 * RemoterState reruns OnIsRemoterActivedChanged or UpdateState.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldaRen.Tools;
using DaldaRen.Controls.WPF;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// The "OperationStates" group (Connect/Disconnect) follows IsRemoterActived alone, while the
    /// "RemotorStates" group is set by UpdateState from both RemoterState and IsRemoterActived.
    /// </summary>
    [TemplatePart(Name = "PART_txtHost", Type = typeof(EditBox))]
    [TemplatePart(Name = "PART_btnChangeHost", Type = typeof(Button))]

    [TemplateVisualState(Name = "Connect", GroupName = "OperationStates")]
    [TemplateVisualState(Name = "Disconnect", GroupName = "OperationStates")]

    [TemplateVisualState(Name = "OnLine", GroupName = "RemotorStates")]
    [TemplateVisualState(Name = "Connecting", GroupName = "RemotorStates")]
    [TemplateVisualState(Name = "Offline", GroupName = "RemotorStates")]

    public class TerminalPanel : Control
    {
        public static readonly DependencyProperty ProductNameProperty =
            DependencyProperty.Register("ProductName", typeof(string), typeof(TerminalPanel),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ShowLogoProperty =
            DependencyProperty.Register("ShowLogo", typeof(bool), typeof(TerminalPanel),
            new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty HostURLProperty =
            DependencyProperty.Register("HostURL", typeof(string), typeof(TerminalPanel),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default is the enum's zero value; a change calls UpdateState, which does nothing
        /// until both template parts have been found.
        /// </summary>
        public static readonly DependencyProperty RemoterStateProperty =
            DependencyProperty.Register("RemoterState", typeof(RemoterState), typeof(TerminalPanel),
            new FrameworkPropertyMetadata(default(RemoterState),
                OnRemoterStatePropertyChanged));

        /// <summary>
        /// Starts false, so a new panel asks to activate on the first click.
        /// </summary>
        public static readonly DependencyProperty IsRemoterActivedProperty =
            DependencyProperty.Register("IsRemoterActived", typeof(bool), typeof(TerminalPanel),
            new FrameworkPropertyMetadata(false, OnIsRemoterActivedPropertyChanged));

        /// <summary>
        /// Both stay null until OnApplyTemplate runs; UpdateState and the IsRemoterActived callback
        /// test them for null for that reason.
        /// </summary>
        private EditBox hostBox;
        private Button btnChange;

        static TerminalPanel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TerminalPanel),
                new FrameworkPropertyMetadata(typeof(TerminalPanel)));
        }

        public override void OnApplyTemplate()
        {
            // The template must supply both parts with these types; with the "as" casts a missing
            // or mistyped part yields null, and the handler hookup on the next line then throws.
            btnChange = Template.FindName("PART_btnChangeHost", this) as Button;
            btnChange.Click += btnChange_Click;

            hostBox = Template.FindName("PART_txtHost", this) as EditBox;
            hostBox.KeyDown += hostBox_KeyDown;

            // Brings the button, the Connect/Disconnect group and the RemotorStates group into
            // line with properties that may have been set before the template existed.
            OnIsRemoterActivedChanged();
        }

        //String TextBox Keydown Event
        private void hostBox_KeyDown(object sender, KeyEventArgs e)
        {
            // When the remoter is already active, Enter with text sends a deactivation request,
            // just as the button does; an empty box ignores Enter in either case.
            if ((e.Key == Key.Return) && (!string.IsNullOrEmpty(hostBox.TextValue)))
                DoChangeHost();
        }

        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        public bool ShowLogo
        {
            get { return (bool)GetValue(ShowLogoProperty); }
            set { SetValue(ShowLogoProperty, value); }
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

        /// <summary>
        /// WPF calls this only when the value really changes, so setting the same RemoterState
        /// twice does not refresh the parts.
        /// </summary>
        private static void OnRemoterStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as TerminalPanel).UpdateState();
        }
        /// <summary>
        /// Activate Remote Control
        /// </summary>
        public bool IsRemoterActived
        {
            get { return (bool)GetValue(IsRemoterActivedProperty); }
            set { SetValue(IsRemoterActivedProperty, value); }
        }

        /// <summary>
        /// Refreshes the button and both state groups; before the template exists,
        /// OnApplyTemplate does that.
        /// </summary>
        private static void OnIsRemoterActivedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // A null btnChange means OnApplyTemplate has not run yet, and it will do this refresh
            // itself.
            TerminalPanel panel = sender as TerminalPanel;
            if (panel.btnChange != null)
                panel.OnIsRemoterActivedChanged();
        }

        /// <summary>
        /// Remote State Update, button of Connect and Disconnect
        /// </summary>
        private void OnIsRemoterActivedChanged()
        {
            // Undoes the disabling done by DoChangeHost; UpdateState below may disable the button
            // again for the OnLine and Connecting cases.
            btnChange.IsEnabled = true;

            if (IsRemoterActived)
                VisualStateManager.GoToState(this, "Disconnect", true);
            else
                VisualStateManager.GoToState(this, "Connect", true);

            UpdateState();
        }

        /// <summary>
        /// Table traced by the switch: OffLine+active gives Connecting with a locked box;
        /// OffLine+inactive gives Offline with an editable box; OnLine or Connecting lock the box,
        /// and the button is enabled only while active.
        /// </summary>
        private void UpdateState()
        {
            if (hostBox == null || btnChange == null)
                return;

            switch (RemoterState)
            {
                case RemoterState.OffLine:
                    // Offline while active means activation was requested but no link is up yet,
                    // so the panel shows Connecting and offers Disconnect.
                    if (IsRemoterActived)
                    {
                        //Disable hostIP Input
                        hostBox.IsEditing = false;
                        btnChange.Content = Properties.Resources.btnChangeHost_Disconnect;
                        VisualStateManager.GoToState(this, "Connecting", true);
                    }
                    else
                    {
                        hostBox.IsEditing = true;
                        btnChange.Content = Properties.Resources.btnChangeHost_Connect;
                        VisualStateManager.GoToState(this, "Offline", true);
                    }
                    btnChange.IsEnabled = true;
                    break;
                case RemoterState.OnLine:
                     //Disable hostIP Input
                    hostBox.IsEditing = false;
                    btnChange.Content = Properties.Resources.btnChangeHost_Disconnect;
                    // Online but not active: a click would send an activation request with the
                    // box's text, so the button is disabled.
                    if (!IsRemoterActived)
                        btnChange.IsEnabled = false;
                    else
                        btnChange.IsEnabled = true;
                    VisualStateManager.GoToState(this, "OnLine", true);
                    break;
                // Same locking rules as OnLine; only the visual state differs.
                case RemoterState.Connecting:
                    VisualStateManager.GoToState(this, "Connecting", true);
                    btnChange.Content = Properties.Resources.btnChangeHost_Disconnect;
                    hostBox.IsEditing = false;
                    if (!IsRemoterActived)
                        btnChange.IsEnabled = false;
                    else
                        btnChange.IsEnabled = true;                   
                    break;
                // Any other enum value leaves the box, the button and the visual state as they
                // were.
                default:
                    break;
            }
        }

        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            DoChangeHost();
        }

        /// <summary>
        /// If nothing subscribes to RequestChangedHost, nothing happens and the button stays
        /// enabled. In the inactive branch HostURL is the box's current text, which may be empty
        /// when the request comes from a click, since only the Enter path checks for emptiness.
        /// </summary>
        private void DoChangeHost()
        {
            if (IsRemoterActived)
            {
                // Prevent user to connect frequently.
                if (this.RequestChangedHost != null)
                {
                    // Disabled before the event is raised so repeated clicks cannot send duplicate
                    // requests while the handler is working.
                    btnChange.IsEnabled = false;
                    this.RequestChangedHost(this, new RequestChangeHostEventArgs() { ActiveRemoter = false });
                }
            }
            else
            {
                if (this.RequestChangedHost != null)
                {
                    btnChange.IsEnabled = false;
                    // The event carries the edit box text, not the panel's HostURL property; a
                    // deactivation request leaves HostURL null.
                    this.RequestChangedHost(this, new RequestChangeHostEventArgs() { HostURL = hostBox.TextValue, ActiveRemoter = true });
                }
            }
        }

        /// <summary>
        /// Raised by DoChangeHost; the handler is expected to answer by setting IsRemoterActived or
        /// RemoterState, which re-enables the button.
        /// </summary>
        public event EventHandler<RequestChangeHostEventArgs> RequestChangedHost;
    }

    /// <summary>
    /// Payload of RequestChangedHost: ActiveRemoter true with a HostURL asks to connect, and
    /// ActiveRemoter false with no HostURL asks to disconnect.
    /// </summary>
    public class RequestChangeHostEventArgs : EventArgs
    {
        /// <summary>
        /// Get or set HOST URL address.
        /// </summary>
        public string HostURL { get; set; }
        /// <summary>
        /// Get or set boolen value that indicate whather to invoke RCA or not.
        /// </summary>
        public bool ActiveRemoter { get; set; }
    }
}
