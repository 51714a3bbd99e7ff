/*
 * A control with no logic of its own that exposes a working flag and a description object for its
 * default template to display.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaldaRen.ElteTor
{
    public class WrokingStateControl : Control
    {
        /// <summary>
        /// The flag defaults to false and has no change callback, so any visual reaction comes from
        /// the template's bindings or triggers.
        /// </summary>
        public static readonly DependencyProperty IsWrokingProperty =
            DependencyProperty.Register("IsWroking", typeof(bool), typeof(WrokingStateControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Defaults to the literal text "Description" until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(object), typeof(WrokingStateControl), new FrameworkPropertyMetadata("Description"));

        static WrokingStateControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WrokingStateControl), new FrameworkPropertyMetadata(typeof(WrokingStateControl)));
        }

        public bool IsWroking
        {
            get { return (bool)GetValue(IsWrokingProperty); }
            set { SetValue(IsWrokingProperty, value); }
        }

        public object Description
        {
            get { return GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
    }
}
