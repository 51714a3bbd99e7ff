/*
 * Checks that AlgrithmParams survive XML serialization to a .cpf file and to a string. Also checks
 * that changing a clone's arrays leaves AlgrithmParams.Default untouched.
 */
using System.IO;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class SerializerTests
    {
        [Fact]
        public void AlgrithmParamsRoundTripThroughACpfFile()
        {
            // Cloning first keeps the edits below off the shared Default instance.
            AlgrithmParams p = AlgrithmParams.Default.DeepClone();
            p.ZMax = 2400;
            p.OverlapA[3] = 0.5f;
            string file = Path.Combine(TempFolder.Create(), "params.cpf");

            Serializer.ToXMLFile(p, file);
            AlgrithmParams back = Serializer.FromXMLFile<AlgrithmParams>(file);

            Assert.Equal(2400, back.ZMax);
            Assert.Equal(p.OverlapA, back.OverlapA);
            Assert.Equal(p.BlindArea, back.BlindArea);
            Assert.Equal(p.B, Serializer.FromXmlString<AlgrithmParams>(Serializer.ToXmlString(p)).B);
        }

        [Fact]
        public void DeepCloneSharesNoArrays()
        {
            AlgrithmParams clone = AlgrithmParams.Default.DeepClone();
            Assert.Equal(AlgrithmParams.Default.OverlapB, clone.OverlapB);
            clone.OverlapB[0] = 7;
            // Default's OverlapB[0] stays 1 after the clone is changed, and the clone keeps A at
            // 243.
            Assert.Equal(1, AlgrithmParams.Default.OverlapB[0]);
            Assert.Equal(243, clone.A);
        }
    }
}
