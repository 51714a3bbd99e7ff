/*
 * Holds a ratio and its lower and upper bounds as dependency properties, for a template to bind
 * to, and raises RatioChanged with the new value each time Ratio changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DaldaRen.ElteTor
{
    public class ValueRatioPanel : Control
    {
        /// <summary>
        /// Bounds default to 1 and 100; this class only stores them and never uses them to clamp
        /// Ratio.
        /// </summary>
        public static readonly DependencyProperty MinRatioProperty =
            DependencyProperty.Register("MinRatio", typeof(double), typeof(ValueRatioPanel),
            new UIPropertyMetadata(1d));

        public static readonly DependencyProperty MaxRatioProperty =
            DependencyProperty.Register("MaxRatio", typeof(double), typeof(ValueRatioPanel),
            new UIPropertyMetadata(100d));

        /// <summary>
        /// Starts at 1, the same as the default MinRatio; the callback reports changes from that
        /// value.
        /// </summary>
        public static readonly DependencyProperty RatioProperty =
            DependencyProperty.Register("Ratio", typeof(double), typeof(ValueRatioPanel),
            new UIPropertyMetadata(1d, OnRatioPropertyChanged));

        static ValueRatioPanel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ValueRatioPanel),
                new FrameworkPropertyMetadata(typeof(ValueRatioPanel)));
        }

        public double MinRatio
        {
            get { return (double)GetValue(MinRatioProperty); }
            set { SetValue(MinRatioProperty, value); }
        }

        public double MaxRatio
        {
            get { return (double)GetValue(MaxRatioProperty); }
            set { SetValue(MaxRatioProperty, value); }
        }

        public double Ratio
        {
            get { return (double)GetValue(RatioProperty); }
            set { SetValue(RatioProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value really changes, so setting Ratio to its current value
        /// raises no event.
        /// </summary>
        private static void OnRatioPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as ValueRatioPanel).OnRatioChanged((Double)args.NewValue);     
        }

        /// <summary>
        /// With no subscribers nothing happens; otherwise each handler receives the new ratio, for
        /// example 42 after Ratio goes from 1 to 42.
        /// </summary>
        private void OnRatioChanged(Double ratio)
        {
            if (this.RatioChanged != null)
                this.RatioChanged(this, new RatioChangedEventArgs() { Ratio = ratio }); 
        }

        public event EventHandler<RatioChangedEventArgs> RatioChanged;
    }

    /// <summary>
    /// Carries only the new value; the old one is not passed on.
    /// </summary>
    public class RatioChangedEventArgs : EventArgs
    { 
        public double Ratio { get; set; }
    }
}
