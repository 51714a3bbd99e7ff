/*
 * Turns a boxed detection-mode value into localized display text for one-way WPF bindings. Each
 * known mode maps to its own resource string. A null value, or a mode outside the switch, keeps
 * the hard-coded fallback text.
 */
using System;
using DaldaRen.Tools;
using System.Windows.Data;
using System.Globalization;

namespace DaldaRen.ElteTor
{
    public class DetectModeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = "Unkonwn Mode";
            if (value != null)
            {
                // The unboxing cast needs the bound value to be an actual DetectMode. Only null is
                // screened out before it.
                switch ((DetectMode)value)
                {
                    case DetectMode.Fixed:
                        text = Properties.Resources.DetectMode_Fix;
                        break;
                    case DetectMode.Scan:
                        text = Properties.Resources.DetectMode_Scan;
                        break;
                    case DetectMode.PlanarScan:
                        text = Properties.Resources.DetectMode_PlanarScan;
                        break;
                    case DetectMode.Sailing:
                        text = Properties.Resources.DetectMode_Sailing;
                        break;
                    case DetectMode.Tracking:
                        text = Properties.Resources.DetectMode_Tracking;
                        break;
                }
            }
            return text;
        }

        /// <summary>
        /// ConvertBack always throws, so this converter works only in one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
