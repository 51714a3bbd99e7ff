/*
 * Checks the DataVisualBuilder name converters: splitting a bit mask into single data types, and
 * the names and units tied to PMT and flux algorithm values. The static constructor runs before
 * any test in the class. It swaps the cached ResourceManager of the converters' Resources class
 * for an EmbeddedStrings reader, so every name lookup reads the embedded .resources stream
 * directly.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using DaldaRen.Tools;
using VELNONIA.DataVisualBuilder;
using Xunit;

namespace Lidar.Tests.DataVisualBuilder
{
    public class NameConverterTests
    {
        /// <summary>
        /// Mono's ResourceManager reads every attribute of the assembly, and the WPF ThemeInfo
        /// attribute cannot load here: the converters' Resources class gets the same embedded
        /// strings through a ResourceSet instead.
        /// </summary>
        sealed class EmbeddedStrings : ResourceManager
        {
            /// <summary>
            /// Loaded once from the manifest stream. GetString ignores the culture it is given, so
            /// every lookup returns the neutral strings.
            /// </summary>
            readonly ResourceSet _set;

            public EmbeddedStrings(Assembly assembly, string name)
            {
                // The manifest resource name is the resources base name followed by .resources.
                _set = new ResourceSet(assembly.GetManifestResourceStream(name + ".resources"));
            }

            public override string GetString(string name, CultureInfo culture)
            {
                return _set.GetString(name);
            }
        }

        static NameConverterTests()
        {
            Assembly assembly = typeof(PMTDataTypeNameConverter).Assembly;
            const string name = "VELNONIA.DataVisualBuilder.Properties.Resources";
            // Sets the private static resourceMan field by reflection, which is the field a
            // generated Resources class checks before it creates its own ResourceManager. This
            // must happen before any converter reads a string, and the static constructor ensures
            // that for this class.
            assembly.GetType(name).GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, new EmbeddedStrings(assembly, name));
        }

        [Fact]
        public void SplitsABitMaskIntoItsTypes()
        {
            // 0x0A has the bits 2 and 8 set, so those two types come back. A zero mask gives an
            // empty array.
            Assert.Equal(new[] { 2, 8 }, 0x0A.GetDataTypesArray());
            Assert.Empty(0.GetDataTypesArray());
            // The sign bit comes back as int.MinValue and is listed after 1, so the order follows
            // bit position rather than numeric value.
            Assert.Equal(new[] { 1, int.MinValue }, (1 | int.MinValue).GetDataTypesArray());
        }

        [Fact]
        public void PmtTypesHaveNamesFromTheResourcesAndUnits()
        {
            IDataTypeNameConvertor converter = new PMTDataTypeNameConverter();
            Assert.Equal("边界层高度", converter.GetNameFromDataType((int)Algrithm.PBL));
            Assert.Equal("后向散射系数", PMTDataTypeNameConverter.GetAlgrithmStringName(Algrithm.BackScattering));
            Assert.Equal("无", PMTDataTypeNameConverter.GetAlgrithmStringName(Algrithm.None));
            // A value with two bits set matches no single type, so the name comes back as an empty
            // string.
            Assert.Equal("", converter.GetNameFromDataType((int)(Algrithm.PBL | Algrithm.PM10)));
            Assert.Equal("M", PMTDataTypeNameConverter.GetUnitByAlgrithm(Algrithm.PBL));
            Assert.Equal("µg/m³", PMTDataTypeNameConverter.GetUnitByAlgrithm(Algrithm.PM2dot5));
            Assert.Equal("", PMTDataTypeNameConverter.GetUnitByAlgrithm(Algrithm.ChASNR));
        }

        [Fact]
        public void FluxTypesHaveNamesFromTheResourcesAndUnits()
        {
            Assert.Equal("PM10通量", new PMFluxDataTypeNameConverter().GetNameFromDataType((int)FluxAlgrithm.PM10_Flux_Uncalibrate));
            Assert.Equal("风速", PMFluxDataTypeNameConverter.GetDataTypeNameByDataType((int)FluxAlgrithm.WindSpeed));
            // The raw value 3 has no name here, so an empty string comes back rather than an
            // exception.
            Assert.Equal("", PMFluxDataTypeNameConverter.GetDataTypeNameByDataType(3));
            Assert.Equal("µg/m²∙s", PMFluxDataTypeNameConverter.GetUnitByAlgrithm(FluxAlgrithm.PM25_Flux_Uncalibrate));
            Assert.Equal("°", PMFluxDataTypeNameConverter.GetUnitByAlgrithm(FluxAlgrithm.WindDirection));
        }
    }
}
