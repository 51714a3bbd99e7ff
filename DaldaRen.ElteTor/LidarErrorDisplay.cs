/*
 * Shows whether an XError value is OK through two visual states of its template: NoError for
 * XError.OK and Error for any other value. Setting Error runs the change callback, and applying a
 * template repeats the same check.
 */
using System.Windows;
using System.Windows.Controls;
using DaldaRen.Tools;

namespace DaldaRen.ElteTor
{
    [TemplateVisualState(GroupName = "ErrorStates", Name = "NoError")]
    [TemplateVisualState(GroupName = "ErrorStates", Name = "Error")]
    public class LidarErrorDisplay : Control
    {
        public LidarErrorDisplay()
        {
        }
        /// <summary>
        /// The default is XError.OK, so a control with no bound error starts in NoError.
        /// </summary>
        public static readonly DependencyProperty ErrorProperty = DependencyProperty.Register("Error", typeof(XError), typeof(LidarErrorDisplay),
            new FrameworkPropertyMetadata(XError.OK, OnErrorPropertyChanged));
        static LidarErrorDisplay()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LidarErrorDisplay), new FrameworkPropertyMetadata(typeof(LidarErrorDisplay)));
        }

        /// <summary>
        /// Visual states exist only once a template is applied, so the current Error is replayed
        /// here to put a fresh template in the right state.
        /// </summary>
        public override void OnApplyTemplate()
        {
            OnErrorChanged();
        }
        public XError Error
        {
            get { return (XError)GetValue(ErrorProperty); }
            set { SetValue(ErrorProperty, value); }
        }

        private static void OnErrorPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LidarErrorDisplay)sender).OnErrorChanged();
        }
        private void OnErrorChanged()
        {
            if (Error == XError.OK)
            {
                VisualStateManager.GoToState(this, "NoError", true);
            }
            else VisualStateManager.GoToState(this, "Error", true);
        }
    }
}
