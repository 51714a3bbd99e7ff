/*
 * Holds one relay's label and on/off flag as dependency properties, so templates can bind to them.
 * Header is the XAML content property and defaults to the text Relay. Value starts false until
 * RelayStatesControl writes the matching bit.
 */
using System.Windows;
using System.Windows.Markup;

namespace DaldaRen.ElteTor
{
    [ContentProperty("Header")]
    public class RelayStatesItem : DependencyObject
    {
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(RelayStatesItem), new FrameworkPropertyMetadata("Relay"));

        public bool Value
        {
            get { return (bool)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(bool), typeof(RelayStatesItem), new FrameworkPropertyMetadata(false));
    }
}
