/*
 * Defines a lookless control that shows a header next to an item status. Its look comes from the
 * default style keyed to its own type. Header is the XAML content property, so child content
 * written inside the element becomes the header. Statu carries the status value for the template
 * to display.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DaldaRen.Tools;
using System.ComponentModel;

namespace DaldaRen.ElteTor
{
    [ContentProperty("Header")]
    public class LUCItemStatuControl : Control
    {
        static LUCItemStatuControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LUCItemStatuControl), new FrameworkPropertyMetadata(typeof(LUCItemStatuControl)));
        }

        public override void OnApplyTemplate()
        {
            // A placeholder header is filled in only inside the designer and only when none was
            // given, so real windows never get it.
            if (DesignerProperties.GetIsInDesignMode(this) && Header == null)
            {
                this.Header = "LUC Item";
            }
        }

        /// <summary>
        /// Typed as object so the header can be plain text or any element. It has no default, so it
        /// stays null unless content is supplied.
        /// </summary>
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(LUCItemStatuControl));

        public ItemStatu Statu
        {
            get { return (ItemStatu)GetValue(StatuProperty); }
            set { SetValue(StatuProperty, value); }
        }
        /// <summary>
        /// A status not yet assigned shows as NotInstalled.
        /// </summary>
        public static readonly DependencyProperty StatuProperty =
            DependencyProperty.Register("Statu", typeof(ItemStatu), typeof(LUCItemStatuControl), new FrameworkPropertyMetadata(ItemStatu.NotInstalled));

    }
}
