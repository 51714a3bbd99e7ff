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
    /// Maps Algrithm values to localized display titles. One-way only, since ConvertBack throws.
    /// </summary>
    public class AlgrithmNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source yields null rather than an empty title.
            if (value == null)
                return null;

            return GetAlgrithmStringName((Algrithm)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Any value not listed returns the empty string.
        /// </summary>
        public static string GetAlgrithmStringName(Algrithm method)
        {
            string title = "";

            switch (method)
            {
                case Algrithm.None:
                    title = "无";
                    break;
                case Algrithm.IntensityOfRRaw:
                    title = Resources.txtARaw;
                    break;
                case Algrithm.IntensityOfRRaw2:
                    title = Resources.txtBRaw;
                    break;
                case Algrithm.AOD_Aerosol:
                    title = Resources.txtAerosolOpdeth;
                    break;
                case Algrithm.Nb:
                    title = Resources.txtBottomnb;
                    break;
                case Algrithm.AverageOfRRaw:
                    title = Resources.txtChAPR2;
                    break;
                case Algrithm.AverageOfRRaw2:
                    title = Resources.txtChBPR2;
                    break;
                case Algrithm.Delta:
                    title = Resources.txtDepolariztionRatio;
                    break;
                case Algrithm.Boundarylayer:
                    title = Resources.txtPBL;
                    break;
                case Algrithm.PM:
                    title = Resources.txtPM10;
                    break;
                // XiongMei maps to the PM2.5 title, while PM maps to the PM10 title.
                case Algrithm.XiongMei:
                    title = Resources.txtPM2Dot5;
                    break;
                case Algrithm.Extinctionofdust:
                    title = Resources.txtExtinctionOfDust;
                    break;
                case Algrithm.Extinctionofsphere:
                    title = Resources.txtExtinctionOfSphere;
                    break;
                case Algrithm.ExtinctionCoeff:
                    title = Resources.txtExtCoeff;
                    break;
                case Algrithm.ExtinctionCoeff_Aerosol:
                    title = Resources.txtAerosolExtCoeff;
                    break;
                case Algrithm.BackCoeff:
                    title = Resources.txtBackCoeff;
                    break;
                case Algrithm.BackCoeff_Aerosol:
                    title = Resources.txtAerosolBackCoeff;
                    break;
                case Algrithm.Visibility:
                    title = Resources.txtVisibility;
                    break;
                case Algrithm.SignalNoiseRatio:
                    title = Resources.txtChASNR;
                    break;
                case Algrithm.SignalNoiseRatio2:
                    title = Resources.txtChBSNR;
                    break;
                case Algrithm.TotalPrDerivative:
                    title = Resources.txtTotalPRDerivative;
                    break;
                case Algrithm.Rmax:
                    title = Resources.txtrMax;
                    break;
                // Both channels share one title, so Lnln_R_R and Lnln_R_R2 display identically.
                case Algrithm.Lnln_R_R:
                    title = Resources.txtLnPr2;
                    break;
                case Algrithm.Lnln_R_R2:
                    title = Resources.txtLnPr2;
                    break;
                case Algrithm.HorizelExtCoeff:
                    title = Resources.txtHorExtCoeff;
                    break;
                case Algrithm.HorExtCoeffParams:
                    title = Resources.txtHorExtCoeffParams;
                    break;
            }

            return title;
        }

        /// <summary>
        /// Unlisted values and dimensionless ones, such as AOD_Aerosol and Delta, return the empty
        /// string. Callers should expect "" rather than null.
        /// </summary>
        public static string GetUnitByAlgrithm(Algrithm method)
        {
            string unit = "";
            switch(method)
            {
                case Algrithm.None:
                    break;
                case Algrithm.IntensityOfRRaw:
                    unit = "A";
                    break;
                case Algrithm.IntensityOfRRaw2:
                    unit = "B";
                    break;
                case Algrithm.AOD_Aerosol:
                    unit = "";
                    break;
                case Algrithm.Nb:
                // Nb and Boundarylayer share the same unit string.
                case Algrithm.Boundarylayer:
                    unit = "M";
                    break;
                case Algrithm.AverageOfRRaw:
                case Algrithm.AverageOfRRaw2:
                    unit = "counts∙km²/µJ∙µs";
                    break;
                case Algrithm.Delta:
                    unit = "";
                    break;
                case Algrithm.PM:
                case Algrithm.XiongMei:
                    unit = "µg/m³";
                    break;
                case Algrithm.Extinctionofdust:
                // All extinction-type outputs share the per-kilometre unit.
                case Algrithm.Extinctionofsphere:
                case Algrithm.ExtinctionCoeff:
                case Algrithm.ExtinctionCoeff_Aerosol:
                case Algrithm.HorizelExtCoeff:
                    unit = "1/km";
                    break;
                case Algrithm.Visibility:
                    unit = "km";
                    break;
                case Algrithm.Lnln_R_R:
                case Algrithm.Lnln_R_R2:
                    unit = "Ln(counts∙km²/µJ∙µs)";
                    break;
                    
            }

            return unit;
        }
    }

    /// <summary>
    /// Maps XError codes to localized messages. Any code not listed falls back to the
    /// unknown-exception text.
    /// </summary>
    public class ErrorStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast directly, so a null or non-XError binding value throws here.
            return GetErrorString((XError)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        public static string GetErrorString(XError error)
        {
            string errorString = "";

            switch (error)
            {
                case XError.OK:
                    errorString = Resources.Error_OK;
                    break;
                case XError.Unkonwn:
                    errorString = Resources.Error_UnkonwnException;
                    break;
                case XError.RemoterNotExsit:
                    errorString = Resources.Error_RemoterNotExists;
                    break;
                case XError.RemoterAlreadyExsit:
                    errorString = Resources.Error_RemoterAlreadyExists;
                    break;
                case XError.Unreachable:
                    errorString = Resources.Error_Unreachable;
                    break;
                case XError.DBException:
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
                case XError.ChanelAParameterWrong:
                    errorString = Resources.Error_WrongChanelAParameter;
                    break;
                case XError.ChanelBParameterWrong:
                    errorString = Resources.Error_WrongChanelBParameter;
                    break;
                case XError.ChanelTriggerParameterWrong:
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
                case XError.InputPortWrong:
                    errorString = Resources.Error_WrongInputPort;
                    break;
                case XError.OutputPortWrong:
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
    /// Displays a number with one decimal and a degree sign. For example, 12.345 becomes "12.3º".
    /// </summary>
    public class DegreeNumberStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format("{0:F1}º", value);
        }

        /// <summary>
        /// Accepts text with or without the degree sign and drops everything from the first sign
        /// onward. For example, "45.5º" parses to 45.5.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object ret = null;
            int index = ((string)value).IndexOf('º');
            string svalue = "";
            if (index != -1)
                svalue = ((string)value).Substring(0, ((string)value).IndexOf('º'));
            else
                svalue = (string)value;

            // Only double and Single targets are handled. Other target types, or text that fails
            // to parse, return null.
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
    /// Appends the minute suffix without formatting the number. For example, 5 becomes "5分钟".
    /// </summary>
    public class TimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format("{0}分钟", value);
        }

        /// <summary>
        /// Cuts at the first '分', so "30分钟" yields "30". Only double, Single and int targets are
        /// converted, and anything else returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object ret = null;
            int index = ((string)value).IndexOf('分');
            string svalue = "";
            if (index != -1)
                svalue = ((string)value).Substring(0, ((string)value).IndexOf('分'));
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
                int d = 0;
                // int.TryParse rejects fractional text, so "1.5分钟" returns null for an int target.
                if (int.TryParse(svalue, out d))
                    ret = d;
            }

            return ret;
        }
    }
}
