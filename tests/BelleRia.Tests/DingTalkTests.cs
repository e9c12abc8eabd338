/*
 * Checks the DingTalk byte helpers. PKCS7Padding fills data up to a 32-byte block with bytes equal
 * to the pad length, and strips only padding it can read as valid. Utils turns ints into four
 * big-endian bytes and back, and builds alphanumeric random strings.
 */
using System.Linq;
using BelleRia.Tools.DingTalk;
using Xunit;

namespace BelleRia.Tests
{
    public class DingTalkTests
    {
        /// <summary>
        /// For 20 bytes the pad is 32 − 20 = 12 bytes of value 12. A length of exactly 32 gets a
        /// whole extra block of 32 rather than no padding.
        /// </summary>
        [Theory]
        [InlineData(20, 12)]
        [InlineData(32, 32)]
        public void GetPaddingBytes_PadsToBlockOf32WithTheCountAsValue(int count, int pad)
        {
            byte[] bytes = PKCS7Padding.getPaddingBytes(count);
            Assert.Equal(pad, bytes.Length);
            Assert.All(bytes, b => Assert.Equal(pad, b));
        }

        [Fact]
        public void RemovePaddingBytes_StripsValidPaddingAndKeepsOtherwise()
        {
            byte[] text = { 65, 66, 67 };
            byte[] padded = text.Concat(PKCS7Padding.getPaddingBytes(text.Length)).ToArray();
            Assert.Equal(text, PKCS7Padding.removePaddingBytes(padded));

            // A last byte of 0 or 33 cannot be a pad count for a 32-byte block, so these arrays
            // come back unchanged.
            byte[] noPad = { 65, 66, 0 };
            Assert.Equal(noPad, PKCS7Padding.removePaddingBytes(noPad));
            byte[] tooLong = { 65, 66, 33 };
            Assert.Equal(tooLong, PKCS7Padding.removePaddingBytes(tooLong));
        }

        [Fact]
        public void Int2Bytes_IsBigEndianAndBytes2IntReversesIt()
        {
            // 258 is 0x0102, so the two high bytes are zero. −1 in two's complement gives four
            // 0xFF bytes.
            Assert.Equal(new byte[] { 0, 0, 1, 2 }, Utils.int2Bytes(258));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, Utils.int2Bytes(-1));
            Assert.Equal(123456789, Utils.bytes2int(Utils.int2Bytes(123456789)));
            // Only the first four bytes are read, so the trailing 9 is ignored.
            Assert.Equal(258, Utils.bytes2int(new byte[] { 0, 0, 1, 2, 9 }));
        }

        [Fact]
        public void GetRandomStr_GivesAlphanumericOfTheLength()
        {
            string s = Utils.getRandomStr(16);
            Assert.Equal(16, s.Length);
            Assert.True(s.All(char.IsLetterOrDigit));
            Assert.Equal(string.Empty, Utils.getRandomStr(0));
        }
    }
}
