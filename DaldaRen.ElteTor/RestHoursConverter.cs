/*
 * Two one-way converters that take a used time in seconds and compare it with a lifetime in hours
 * set on the converter. One returns the hours left, and the other returns the share left as a
 * percentage. Both return 0.0 once use goes past the lifetime, and both throw from ConvertBack.
 */
using System;
using System.Windows.Data;

namespace DaldaRen.ElteTor
{
    public class RestHoursConverter : IValueConverter
    {
        public double TotalLifeHours { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed double in seconds. Example: 7,200,000 s is 2000 h,
            // so a 10000 h lifetime leaves 8000 h.
            double usedHours = (double)value / 3600.0;
            double restHours = TotalLifeHours - usedHours;

            if (restHours < 0)
                return 0.0;
            else
                return restHours;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class RestHoursPercentConverter : IValueConverter
    {
        public double TotalLifeHours { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double usedHours = (double)value / 3600.0;
            double restHours = TotalLifeHours - usedHours;

            if (restHours < 0)
                return 0.0;
            else
                return restHours / TotalLifeHours * 100.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
