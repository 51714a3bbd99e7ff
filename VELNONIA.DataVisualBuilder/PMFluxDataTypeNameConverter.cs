/*
 * Supplies display names and unit strings for the flux data types so the visual builder can label
 * its charts. GetAlgrithmStringName maps each FluxAlgrithm value to localized text from the
 * project resources. GetUnitByAlgrithm maps it to a fixed unit literal. The two int-based entry
 * points cast a raw data-type code to FluxAlgrithm and reuse the name lookup, so both return
 * identical text for the same code. Neither lookup throws. A value with no matching case yields an
 * empty string.
 */
using DaldaRen.Tools;
using VELNONIA.DataVisualBuilder.Properties;

namespace VELNONIA.DataVisualBuilder
{
    public class PMFluxDataTypeNameConverter : IDataTypeNameConvertor
    {
        /// <summary>
        /// Each case copies one resource string into sTypeName. None is the only case that returns
        /// a fixed literal instead of a resource, and any value with no case (for example an int
        /// cast to an undefined enum value) keeps the empty initial value.
        /// </summary>
        public static string GetAlgrithmStringName(FluxAlgrithm method)
        {
            // Starting from an empty string rather than null means callers can bind or concatenate
            // the result without a null check.
            string sTypeName = "";
            switch (method)
            {
                case FluxAlgrithm.None:
                    sTypeName = "无";
                    break;
                case FluxAlgrithm.A:
                    sTypeName = Resources.txtARaw;
                    break;
                case FluxAlgrithm.B:
                    sTypeName = Resources.txtBRaw; 
                    break;
                case FluxAlgrithm.AerosolOpdeth:
                    sTypeName = Resources.txtAerosolOpdeth;
                    break;
                case FluxAlgrithm.Bottomnb:
                    sTypeName = Resources.txtBottomnb;
                    break;
                case FluxAlgrithm.ChAPR2:
                    sTypeName = Resources.txtChAPR2;
                    break;
                case FluxAlgrithm.ChBPR2:
                    sTypeName = Resources.txtChBPR2;
                    break;
                case FluxAlgrithm.DepolariztionRatio:
                    sTypeName = Resources.txtDepolariztionRatio;
                    break;
                case FluxAlgrithm.PBL:
                    sTypeName = Resources.txtPBL;
                    break;
                case FluxAlgrithm.PM10:
                    sTypeName = Resources.txtPM10;
                    break;
                case FluxAlgrithm.PM2dot5:
                    sTypeName = Resources.txtPM2Dot5;
                    break;
                case FluxAlgrithm.ExtinctionOfDust:
                    sTypeName = Resources.txtExtinctionOfDust;
                    break;
                case FluxAlgrithm.ExtinctionOfSphere:
                    sTypeName = Resources.txtExtinctionOfSphere;
                    break;
                case FluxAlgrithm.ExtCoeff:
                    sTypeName = Resources.txtExtCoeff;
                    break;
                case FluxAlgrithm.AerosolExtCoeff:
                    sTypeName = Resources.txtAerosolExtCoeff;
                    break;
                case FluxAlgrithm.BackScattering:
                    sTypeName = Resources.txtBackCoeff;
                    break;
                case FluxAlgrithm.AerosolBackCoeff:
                    sTypeName = Resources.txtAerosolBackCoeff;
                    break;
                case FluxAlgrithm.Visibility:
                    sTypeName = Resources.txtVisibility;
                    break;
                case FluxAlgrithm.ChASNR:
                    sTypeName = Resources.txtChASNR;
                    break;
                case FluxAlgrithm.ChBSNR:
                    sTypeName = Resources.txtChBSNR;
                    break;
                case FluxAlgrithm.TotalPRDerivative:
                    sTypeName = Resources.txtTotalPRDerivative;
                    break;
                // RMax is shown with the txtrMax resource text rather than a name built from RMax.
                case FluxAlgrithm.RMax:
                    sTypeName = Resources.txtrMax;
                    break;
                case FluxAlgrithm.WindBarb:
                    sTypeName = Resources.txtWindBarb;
                    break;
                case FluxAlgrithm.WindSpeed:
                    sTypeName = Resources.txtWindSpeed;
                    break;
                case FluxAlgrithm.WindDirection:
                    sTypeName = Resources.txtWindDirection;
                    break;
                // Calibrated and uncalibrated PM10 flux share one label, so the name alone cannot
                // tell them apart; the same holds for the PM2.5 pair below.
                case FluxAlgrithm.PM10Flux:
                case FluxAlgrithm.PM10_Flux_Uncalibrate:
                    sTypeName = Resources.txtPM10Flux;
                    break;
                case FluxAlgrithm.PM2dot5Flux:
                case FluxAlgrithm.PM25_Flux_Uncalibrate:
                    sTypeName = Resources.txtPM2dot5Flux;
                    break;
            }
            return sTypeName;
        }
        /// <summary>
        /// Returns the unit text for a data type. An empty string means the quantity has no unit or
        /// has no case here (SNR, derivative and RMax types fall through to empty).
        /// </summary>
        public static string GetUnitByAlgrithm(FluxAlgrithm method)
        {
            string sUnit = "";
            switch (method)
            {
                case FluxAlgrithm.None: break;
                case FluxAlgrithm.A:
                    sUnit = "A";
                    break;
                case FluxAlgrithm.B:
                    sUnit = "B";
                    break;
                // Setting the empty string here gives the same result as having no case. It only
                // marks the type as handled on purpose.
                case FluxAlgrithm.AerosolOpdeth:
                    sUnit = "";
                    break;
                case FluxAlgrithm.Bottomnb:
                // Bottomnb and PBL fall through to share one unit, so changing it changes both.
                case FluxAlgrithm.PBL:
                    sUnit = "M";
                    break;
                case FluxAlgrithm.ChAPR2:
                case FluxAlgrithm.ChBPR2:
                    // Both raw channel PR2 types share this compound unit string.
                    sUnit = "counts∙km²/µJ∙µs";
                    break;
                case FluxAlgrithm.DepolariztionRatio:
                    sUnit = "";
                    break;
                case FluxAlgrithm.PM10:
                case FluxAlgrithm.PM2dot5:
                    sUnit = "µg/m³";
                    break;
                // All four extinction-coefficient variants share the same per-kilometre unit.
                case FluxAlgrithm.ExtinctionOfDust:
                case FluxAlgrithm.ExtinctionOfSphere:
                case FluxAlgrithm.ExtCoeff:
                case FluxAlgrithm.AerosolExtCoeff:
                    sUnit = "1/km";
                    break;
                case FluxAlgrithm.Visibility:
                    sUnit = "km";
                    break;
                case FluxAlgrithm.WindSpeed:
                    sUnit = "m/s";
                    break;
                case FluxAlgrithm.WindBarb:
                    break;
                case FluxAlgrithm.WindDirection:
                    sUnit = "°";
                    break;
                // All four flux variants, calibrated or not, get the same flux-density unit, which
                // matches the shared labels in the name lookup.
                case FluxAlgrithm.PM10Flux:
                case FluxAlgrithm.PM10_Flux_Uncalibrate: 
                case FluxAlgrithm.PM2dot5Flux:
                case FluxAlgrithm.PM25_Flux_Uncalibrate:
                    sUnit = "µg/m²∙s";
                    break;

            }
            return sUnit;
        }

        /// <summary>
        /// Instance method used through IDataTypeNameConvertor. The int is cast without a range
        /// check, so an undefined code returns an empty string instead of throwing.
        /// </summary>
        public string GetNameFromDataType(int dataType)
        {
            return PMFluxDataTypeNameConverter.GetAlgrithmStringName((FluxAlgrithm)dataType);
        }

        /// <summary>
        /// Static twin of GetNameFromDataType for callers without an instance; for the same code it
        /// returns the same string.
        /// </summary>
        public static string GetDataTypeNameByDataType(int dataType)
        {
            return PMFluxDataTypeNameConverter.GetAlgrithmStringName((FluxAlgrithm)dataType);
        }
    }
}
