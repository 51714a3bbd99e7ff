/*
 * Checks that DESEncrypt round-trips text and turns an empty string into an empty string. Also
 * checks that Md5Helper.MD5 returns uppercase hex of 32 or 16 digits, where the 16-digit form is
 * the middle of the 32-digit one, and an empty string for a length of 8.
 */
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class CryptoTests
    {
        [Fact]
        public void DesDecryptsWhatItEncrypted()
        {
            string cipher = DESEncrypt.Encrypt("lidar-42");
            Assert.NotEqual("lidar-42", cipher);
            Assert.Equal("lidar-42", DESEncrypt.Decrypt(cipher));
            Assert.Equal("", DESEncrypt.Decrypt(""));
        }

        [Fact]
        public void Md5GivesThirtyTwoOrSixteenDigits()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Md5Helper.MD5("abc", 32));
            Assert.Equal("3CD24FB0D6963F7D", Md5Helper.MD5("abc", 16));
            Assert.Equal("", Md5Helper.MD5("abc", 8));
        }
    }
}
