/*
 * A templated warning item showing a Title, a Warnning body and an ExtensionMessage, whose
 * ShowWarnning flag switches the control between "Warnning" and "NoWarnning" visual states. The
 * state is set once in OnApplyTemplate and again on each change of ShowWarnning, since neither
 * call alone covers both a value set before the template exists and a later change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// Child content given to the element in XAML is assigned to the Warnning property.
    /// </summary>
    [ContentProperty("Warnning")]
    public class WarnningItem : Control
    {
        /// <summary>
        /// The three text defaults are the property names themselves, so an item left unset shows
        /// that placeholder text.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(WarnningItem), new FrameworkPropertyMetadata("Title"));

        public static readonly DependencyProperty WarnningProperty =
            DependencyProperty.Register("Warnning", typeof(object), typeof(WarnningItem), new FrameworkPropertyMetadata("Warnning"));

        public static readonly DependencyProperty ExtensionMessageProperty =
            DependencyProperty.Register("ExtensionMessage", typeof(object), typeof(WarnningItem), new FrameworkPropertyMetadata("ExtensionMessage"));

        /// <summary>
        /// Starts false, so a fresh item lands in the NoWarnning state once its template is
        /// applied.
        /// </summary>
        public static readonly DependencyProperty ShowWarnningProperty =
            DependencyProperty.Register("ShowWarnning", typeof(bool), typeof(WarnningItem), new FrameworkPropertyMetadata(false, OnShowWarnningPropertyChanged));

        static WarnningItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                       typeof(WarnningItem), new FrameworkPropertyMetadata(typeof(WarnningItem)));
        }

        public WarnningItem()
        { }

        /// <summary>
        /// Sets the initial state here because the change callback fires only on changes, and
        /// GoToState has no effect before a template exists.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (ShowWarnning)
                VisualStateManager.GoToState(this, "Warnning", true);
            else
                VisualStateManager.GoToState(this, "NoWarnning", true);
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public object Warnning
        {
            get { return GetValue(WarnningProperty); }
            set { SetValue(WarnningProperty, value); }
        }

        public object ExtensionMessage
        {
            get { return GetValue(ExtensionMessageProperty); }
            set { SetValue(ExtensionMessageProperty, value); }
        }

        public bool ShowWarnning
        {
            get { return (bool)GetValue(ShowWarnningProperty); }
            set { SetValue(ShowWarnningProperty, value); }
        }

        /// <summary>
        /// Passes both old and new values on; the choice of state depends only on the new one.
        /// </summary>
        private static void OnShowWarnningPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as WarnningItem).OnShowWarnningChanged((Boolean)args.OldValue, (Boolean)args.NewValue);
        }
        private void OnShowWarnningChanged(Boolean oldValue, Boolean newValue)
        {
            // True selects "Warnning" and false selects "NoWarnning", with transitions animated.
            if (newValue)
                VisualStateManager.GoToState(this, "Warnning", true);
            else
                VisualStateManager.GoToState(this, "NoWarnning", true);
        }
    }
}
