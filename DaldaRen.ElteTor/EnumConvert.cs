/*
 * Provides WPF value converters that turn algorithm and error enum values, angles and minute
 * counts into display text, plus static lookups that give each algorithm a localized title and a
 * unit string. The two enum converters are one-way: Convert delegates to a public static method
 * that other code can also call directly, and ConvertBack throws. The degree and time converters
 * are two-way: Convert appends a fixed suffix, and ConvertBack cuts the text at the first suffix
 * character before parsing it into the binding's target type. No converter reads its culture or
 * parameter argument.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DaldaRen.Tools;
using DaldaRen.ElteTor.Properties;
using System.Globalization;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// Maps an Algrithm value to its title text, which a binding can display in place of the raw
    /// enum.
    /// </summary>
    public class AlgrithmNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source yields null, so the bound element shows nothing and the unboxing cast
            // below is never reached.
            if (value == null)
                return null;

            // Any non-null value must be a boxed Algrithm; a value of another type makes the
            // unboxing cast throw InvalidCastException.
            return GetAlgrithmStringName((Algrithm)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A title is display text only and is never parsed back, so this converter supports
            // only one-way bindings.
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Any value not listed returns its own enum name.
        /// </summary>
        public static string GetAlgrithmStringName(Algrithm method)
        {
            string title = "";

            switch (method)
            {
                // None is the only case that uses a hard-coded literal instead of a resource
                // entry, so its text does not change with the resource culture.
                case Algrithm.None:
                    title = "无";
                    break;
                case Algrithm.A:
                    title = Resources.txtARaw;
                    break;
                case Algrithm.B:
                    title = Resources.txtBRaw;
                    break;
                case Algrithm.AerosolOpdeth:
                    title = Resources.txtAerosolOpdeth;
                    break;
                case Algrithm.Bottomnb:
                    title = Resources.txtBottomnb;
                    break;
                case Algrithm.ChAPR2:
                    title = Resources.txtChAPR2;
                    break;
                case Algrithm.ChBPR2:
                    title = Resources.txtChBPR2;
                    break;
                case Algrithm.DepolariztionRatio:
                    title = Resources.txtDepolariztionRatio;
                    break;
                case Algrithm.PBL:
                    title = Resources.txtPBL;
                    break;
                case Algrithm.PM10:
                    title = Resources.txtPM10;
                    break;
                // PM2dot5 maps to the PM2.5 title, while PM10 maps to the PM10 title.
                case Algrithm.PM2dot5:
                    title = Resources.txtPM2Dot5;
                    break;
                case Algrithm.ExtinctionOfDust:
                    title = Resources.txtExtinctionOfDust;
                    break;
                case Algrithm.ExtinctionOfSphere:
                    title = Resources.txtExtinctionOfSphere;
                    break;
                case Algrithm.ExtCoeff:
                    title = Resources.txtExtCoeff;
                    break;
                case Algrithm.AerosolExtCoeff:
                    title = Resources.txtAerosolExtCoeff;
                    break;
                // BackScattering reads the txtBackCoeff entry and RMax reads txtrMax, so the
                // resource names do not always echo the enum names.
                case Algrithm.BackScattering:
                    title = Resources.txtBackCoeff;
                    break;
                case Algrithm.AerosolBackCoeff:
                    title = Resources.txtAerosolBackCoeff;
                    break;
                case Algrithm.Visibility:
                    title = Resources.txtVisibility;
                    break;
                case Algrithm.ChASNR:
                    title = Resources.txtChASNR;
                    break;
                case Algrithm.ChBSNR:
                    title = Resources.txtChBSNR;
                    break;
                case Algrithm.TotalPRDerivative:
                    title = Resources.txtTotalPRDerivative;
                    break;
                case Algrithm.RMax:
                    title = Resources.txtrMax;
                    break;
                // Both channels share one title, so LnPr2 and LnPr2Reverse display identically.
                case Algrithm.LnPr2:
                    title = Resources.txtLnPr2;
                    break;
                case Algrithm.LnPr2Reverse:
                    title = Resources.txtLnPr2;
                    break;
                case Algrithm.HorExtCoeff:
                    title = Resources.txtHorExtCoeff;
                    break;
                case Algrithm.HorExtCoeffParams:
                    title = Resources.txtHorExtCoeffParams;
                    break;
                default:
                    // For an integer cast to Algrithm that matches no member, ToString returns the
                    // number as text, e.g. "99".
                    title = method.ToString();
                    break;
            }

            return title;
        }

        /// <summary>
        /// Unlisted values and dimensionless ones, such as AerosolOpdeth and DepolariztionRatio, return the empty
        /// string. Callers should expect "" rather than null.
        /// </summary>
        public static string GetUnitByAlgrithm(Algrithm method)
        {
            string unit = "";
            // Several cases share one body. For example, ExtCoeff, AerosolExtCoeff and HorExtCoeff
            // all return "1/km". HorExtCoeffParams, RMax, ChASNR, ChBSNR, TotalPRDerivative,
            // BackScattering and AerosolBackCoeff have no case and keep the initial empty unit.
            switch(method)
            {
                // None breaks without assigning, so it keeps the empty unit from the initializer.
                case Algrithm.None:
                    break;
                case Algrithm.A:
                    unit = "A";
                    break;
                case Algrithm.B:
                    unit = "B";
                    break;
                case Algrithm.AerosolOpdeth:
                    unit = "";
                    break;
                case Algrithm.Bottomnb:
                // Bottomnb and PBL share the same unit string.
                case Algrithm.PBL:
                    unit = "M";
                    break;
                // The units are fixed literals, not resources, so they read the same in every
                // culture.
                case Algrithm.ChAPR2:
                case Algrithm.ChBPR2:
                    unit = "counts∙km²/µJ∙µs";
                    break;
                case Algrithm.DepolariztionRatio:
                    unit = "";
                    break;
                case Algrithm.PM10:
                case Algrithm.PM2dot5:
                    unit = "µg/m³";
                    break;
                case Algrithm.ExtinctionOfDust:
                case Algrithm.ExtinctionOfSphere:
                case Algrithm.ExtCoeff:
                case Algrithm.AerosolExtCoeff:
                case Algrithm.HorExtCoeff:
                    unit = "1/km";
                    break;
                case Algrithm.Visibility:
                    unit = "km";
                    break;
                // The log variants return the ChAPR2/ChBPR2 unit wrapped in Ln(...).
                case Algrithm.LnPr2:
                case Algrithm.LnPr2Reverse:
                    unit = "Ln(counts∙km²/µJ∙µs)";
                    break;
                    
            }

            return unit;
        }
    }

    /// <summary>
    /// Turns an XError code into localized message text for one-way bindings.
    /// </summary>
    public class ErrorStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetErrorString((XError)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Each listed code reads its own Error_ resource entry. Unlike GetAlgrithmStringName, an
        /// unlisted value, such as an integer cast to XError that matches no member, shows the
        /// unknown-exception message rather than its enum name.
        /// </summary>
        public static string GetErrorString(XError error)
        {
            string errorString = "";

            switch (error)
            {
                case XError.OK:
                    errorString = Resources.Error_OK;
                    break;
                case XError.UnkonwnException:
                    errorString = Resources.Error_UnkonwnException;
                    break;
                case XError.RemoterNotExists:
                    errorString = Resources.Error_RemoterNotExists;
                    break;
                case XError.RemoterAlreadyExists:
                    errorString = Resources.Error_RemoterAlreadyExists;
                    break;
                case XError.Unreachable:
                    errorString = Resources.Error_Unreachable;
                    break;
                case XError.DBError:
                    errorString = Resources.Error_DBError;
                    break;
                case XError.IDNotMatch:
                    errorString = Resources.Error_IDNotMatch;
                    break;
                case XError.LidarIsBusy:
                    errorString = Resources.Error_LidarIsBusy;
                    break;
                case XError.ControlBoardNotActived:
                    errorString = Resources.Error_ControlBoardNotActived;
                    break;
                case XError.TurnOnLaserFailed:
                    errorString = Resources.Error_TurnOnLaserFailed;
                    break;
                case XError.TurnOnLaserTimeout:
                    errorString = Resources.Error_TurnOnLaserTimeout;
                    break;
                case XError.TurnOffLaserFailed:
                    errorString = Resources.Error_TurnOffLaserFailed;
                    break;
                case XError.TurnOffLaserTimeout:
                    errorString = Resources.Error_TurnOffLaserTimeout;
                    break;
                case XError.DurationTooShort:
                    errorString = Resources.Error_DurationTooShort;
                    break;
                case XError.WrongChanelAParameter:
                    errorString = Resources.Error_WrongChanelAParameter;
                    break;
                case XError.WrongChanelBParameter:
                    errorString = Resources.Error_WrongChanelBParameter;
                    break;
                case XError.WrongChangelTriggerParameter:
                    errorString = Resources.Error_WrongChangelTriggerParameter;
                    break;
                case XError.DeviceNotFound:
                    errorString = Resources.Error_DeviceNotFound;
                    break;
                case XError.LicenceExpired:
                    errorString = Resources.Error_LicenceExpired;
                    break;
                case XError.StillAcquiring:
                    errorString = Resources.Error_StillAcquiring;
                    break;
                case XError.SetupFailed:
                    errorString = Resources.Error_SetupFailed;
                    break;
                case XError.WrongInputPort:
                    errorString = Resources.Error_WrongInputPort;
                    break;
                case XError.WrongOutputPort:
                    errorString = Resources.Error_WrongOutputPort;
                    break;
                case XError.SetRelayTimeout:
                    errorString = Resources.Error_SetRelayTimeout;
                    break;
                default:
                    errorString = Resources.Error_UnkonwnException;
                    break;
            }

            return errorString;
        }
    }

    /// <summary>
    /// Shows a number with one decimal and a degree mark, and parses such text back into a number.
    /// </summary>
    public class DegreeNumberStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: 12.34 becomes "12.3º", and a null value formats as just "º". The current
            // thread culture, not the culture argument, decides the decimal separator.
            return string.Format("{0:F1}º", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object ret = null;
            // Only the text before the first 'º' is parsed, so "12.3º" gives "12.3"; text without
            // the mark is parsed whole.
            int index = ((string)value).IndexOf('º');
            string svalue = "";
            if (index != -1)
                svalue = ((string)value).Substring(0, index);
            else
                svalue = (string)value;

            // Only double and Single targets are handled. Any other target type, or text that
            // TryParse rejects, leaves ret null.
            if (targetType == typeof(double))
            {
                double d = 0;
                if (double.TryParse(svalue, out d))
                    ret = d;
            }
            else if (targetType == typeof(Single))
            {
                Single d = 0;
                if (Single.TryParse(svalue, out d))
                    ret = d;
            }

            return ret;
        }
    }

    /// <summary>
    /// Follows the same pattern as DegreeNumberStringConverter, but with a minutes suffix and an
    /// extra int target.
    /// </summary>
    public class TimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: 30 becomes "30分钟". No number format is applied, so 1.5 keeps its decimal.
            return string.Format("{0}分钟", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object ret = null;
            // Cutting at '分' drops the whole two-character suffix, so "30分钟" parses as "30".
            int index = ((string)value).IndexOf('分');
            string svalue = "";
            if (index != -1)
                svalue = ((string)value).Substring(0, index);
            else
                svalue = (string)value;

            if (targetType == typeof(double))
            {
                double d = 0;
                if (double.TryParse(svalue, out d))
                    ret = d;
            }
            else if (targetType == typeof(Single))
            {
                Single d = 0;
                if (Single.TryParse(svalue, out d))
                    ret = d;
            }
            else if (targetType == typeof(int))
            {
                // int.TryParse rejects decimals, so "1.5分钟" bound to an int target returns null.
                int d = 0;
                if (int.TryParse(svalue, out d))
                    ret = d;
            }

            return ret;
        }
    }
}
