/*
 * A content control that adds a Header dependency property, which holds any UI element shown
 * alongside its content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaldaRen.ElteTor {
    public class HeaderedToolBarItem : ContentControl {

        static HeaderedToolBarItem() {
            HeaderProperty = DependencyProperty.Register("Header", typeof(UIElement), typeof(HeaderedToolBarItem),
                                                         new FrameworkPropertyMetadata(null));
            // Makes WPF look up the default style keyed by this type instead of ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderedToolBarItem),
                                                     new FrameworkPropertyMetadata(typeof(HeaderedToolBarItem)));
        }

        public static readonly DependencyProperty HeaderProperty;
        public UIElement Header {
            get { return (UIElement)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }
}
