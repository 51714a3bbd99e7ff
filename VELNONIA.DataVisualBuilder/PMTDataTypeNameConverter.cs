/*
 * Maps Algrithm values to display names and unit strings, and serves as the IDataTypeNameConvertor
 * that labels the selector items. Names come from the resource strings, except for None, which
 * uses a literal; units are literals, and several measures share one unit. Any value that has no
 * case yields an empty string, so a data type that matches no member shows as blank.
 */
using DaldaRen.Tools;
using Properties=VELNONIA.DataVisualBuilder.Properties;

namespace VELNONIA.DataVisualBuilder
{
    /// <summary>
    /// The class for convert Algrithm.
    /// </summary>
    public class PMTDataTypeNameConverter : IDataTypeNameConvertor
    {
        /// <summary>
        /// Get the method strng name.
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public static string GetAlgrithmStringName(Algrithm method)
        {
            // The empty default is what any unmatched value returns, including an int cast from a
            // mask that matches no single member.
            string ret = "";
            switch (method)
            {
                case Algrithm.None:
                    // A literal rather than a resource lookup, so it does not come from
                    // Properties.Resources like the other names.
                    ret = "无";
                    break;
                case Algrithm.A:
                    ret = Properties.Resources.txtARaw;
                    break;
                case Algrithm.B:
                    ret = Properties.Resources.txtBRaw;
                    break;
                case Algrithm.AerosolOpdeth:
                    ret = Properties.Resources.txtAerosolOpdeth;
                    break;
                case Algrithm.Bottomnb:
                    ret = Properties.Resources.txtBottomnb;
                    break;
                case Algrithm.ChAPR2:
                    ret = Properties.Resources.txtChAPR2;
                    break;
                case Algrithm.ChBPR2:
                    ret = Properties.Resources.txtChBPR2;
                    break;
                case Algrithm.DepolariztionRatio:
                    ret = Properties.Resources.txtDepolariztionRatio;
                    break;

                case Algrithm.PBL:
                    ret = Properties.Resources.txtPBL;
                    break;
                case Algrithm.PM10:
                    ret = Properties.Resources.txtPM10;
                    break;
                case Algrithm.PM2dot5:
                    ret = Properties.Resources.txtPM2Dot5;
                    break;

                case Algrithm.ExtinctionOfDust:
                    ret = Properties.Resources.txtExtinctionOfDust;
                    break;
                case Algrithm.ExtinctionOfSphere:
                    ret = Properties.Resources.txtExtinctionOfSphere;
                    break;
                case Algrithm.ExtCoeff:
                    ret = Properties.Resources.txtExtCoeff;
                    break;
                case Algrithm.AerosolExtCoeff:
                    ret = Properties.Resources.txtAerosolExtCoeff;
                    break;

                case Algrithm.BackScattering:
                    // BackScattering takes its name from the txtBackCoeff resource.
                    ret = Properties.Resources.txtBackCoeff;
                    break;
                case Algrithm.AerosolBackCoeff:
                    ret = Properties.Resources.txtAerosolBackCoeff;
                    break;
                case Algrithm.Visibility:
                    ret = Properties.Resources.txtVisibility;
                    break;
                case Algrithm.ChASNR:
                    ret = Properties.Resources.txtChASNR;
                    break;
                case Algrithm.ChBSNR:
                    ret = Properties.Resources.txtChBSNR;
                    break;
                case Algrithm.TotalPRDerivative:
                    ret = Properties.Resources.txtTotalPRDerivative;
                    break;
                case Algrithm.RMax:
                    ret = Properties.Resources.txtrMax;
                    break;
                case Algrithm.LnPr2:
                    ret = Properties.Resources.txtLnPr2;
                    break;
            }
            return ret;
        }

        public static string GetUnitByAlgrithm(Algrithm method)
        {
            // An empty unit is the result for None, AerosolOpdeth, DepolariztionRatio and every
            // member without a case: BackScattering, AerosolBackCoeff, ChASNR, ChBSNR,
            // TotalPRDerivative and RMax.
            string ret = "";
            switch (method)
            {
                case Algrithm.None:
                    break;
                case Algrithm.A:
                    ret = "A";
                    break;
                case Algrithm.B:
                    ret = "B";
                    break;
                case Algrithm.AerosolOpdeth:
                    ret = "";
                    break;
                case Algrithm.Bottomnb:
                // Bottomnb and PBL share the unit "M".
                case Algrithm.PBL:
                    ret = "M";
                    break;
                case Algrithm.ChAPR2:
                case Algrithm.ChBPR2:
                    // Both channels' PR2 values share this unit; LnPr2 below uses its natural log.
                    ret = "counts∙km²/µJ∙µs";
                    break;
                case Algrithm.DepolariztionRatio:
                    ret = "";
                    break;

                case Algrithm.PM10:
                case Algrithm.PM2dot5:
                    ret = "µg/m³";
                    break;

                // All four extinction measures report in 1/km, while Visibility uses km.
                case Algrithm.ExtinctionOfDust:
                case Algrithm.ExtinctionOfSphere:
                case Algrithm.ExtCoeff:
                case Algrithm.AerosolExtCoeff:
                    ret = "1/km";
                    break;
                case Algrithm.Visibility:
                    ret = "km";
                    break;
                case Algrithm.LnPr2:
                    ret = "Ln(counts∙km²/µJ∙µs)";
                    break;
            }
            return ret;
        }

        #region IDataTypeNameConvertor Members

        /// <summary>
        /// The int is cast to Algrithm unchecked, so an int that matches no member, such as a
        /// combined mask, gives an empty name.
        /// </summary>
        public string GetNameFromDataType(int dataType)
        {
            return GetAlgrithmStringName((Algrithm)dataType);
        }

        #endregion
    }
}
