/*
 * WPF binding converter that maps DateTime to a double plot value and back, with both directions
 * done by Helper.
 */
namespace DaldaRen.ElteTor
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows;
    using System.Windows.Controls;
    using DaldaRen.Tools;

    public class DateTimeDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casts directly, so a null or non-DateTime source throws.
            return Helper.ToPlotValue((DateTime)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Helper.ToDateTime((double) value);
        }
    }
}
