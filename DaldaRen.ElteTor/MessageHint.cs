/*
 * A templated control that switches between the NoMessage and Message visual states depending on
 * whether Message is null. When Message changes to a non-null string, it raises a direct
 * MessageChanged routed event. Both the change callback and OnApplyTemplate call UpdateState, so
 * the state is correct whether Message is set before or after the template is applied. In the
 * designer a placeholder text is assigned so that the Message state is visible.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DaldaRen.ElteTor
{
    [TemplateVisualState(GroupName = "HintStates", Name = "Message")]
    [TemplateVisualState(GroupName = "HintStates", Name = "NoMessage")]
    public class MessageHint : Control
    {
        #region Methods

        public override void OnApplyTemplate()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // Assigning here goes through the change callback, which updates the state and
                // raises MessageChanged.
                Message = "Message";
            }
            else
                UpdateState();
        }

        #endregion Methods

        #region Events

        public event RoutedEventHandler MessageChanged
        {
            add { AddHandler(MessageChangedEvent, value); }
            remove { RemoveHandler(MessageChangedEvent, value); }
        }

        /// <summary>
        /// With direct routing, only handlers attached to this MessageHint receive the event. It
        /// does not bubble.
        /// </summary>
        public static readonly RoutedEvent MessageChangedEvent =
            EventManager.RegisterRoutedEvent("MessageChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MessageHint));

        #endregion Events

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageHint),
                new FrameworkPropertyMetadata(null, OnMessagePropertyChanged));

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        private static void OnMessagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            MessageHint ctrl = (MessageHint)sender;
            ctrl.OnMessagePropertyChanged(args.OldValue as string, args.NewValue as string);
        }

        private void OnMessagePropertyChanged(string oldMessage, string newMessage)
        {
            UpdateState();
            // Clearing Message to null changes the state but raises no event. Setting an equal
            // string raises none either, because the callback runs only on an actual change.
            if (newMessage != null)
                RaiseEvent(new RoutedEventArgs(MessageChangedEvent, this));
        }

        private void UpdateState()
        {
            if (Message == null)
                VisualStateManager.GoToState(this, "NoMessage", true);
            else VisualStateManager.GoToState(this, "Message", true);
        }

        #region Constructors

        static MessageHint()
        {
            // This OverrideMetadata call tells the system that this element wants to provide
            // a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageHint),
                new FrameworkPropertyMetadata(typeof(MessageHint)));
        }
        #endregion Constructors
    }
}
