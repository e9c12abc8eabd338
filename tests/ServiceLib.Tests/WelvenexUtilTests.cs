using System.Collections.Generic;
using ServiceLib;
using Xunit;

namespace ServiceLib.Tests
{
    public class WelvenexUtilTests
    {
        [Fact]
        public void Md5_IsLowerHexOfUtf8Bytes()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", WelvenexMd5Util.Md5("abc"));
            // Chinese text is hashed as UTF-8 by default
            Assert.Equal(WelvenexByteArrayUtil.ToHexString(WelvenexMd5Util.Md5(System.Text.Encoding.UTF8.GetBytes("报事"))), WelvenexMd5Util.Md5("报事"));
        }

        [Fact]
        public void Compare_OrdersNullThenLengthThenBytes()
        {
            Assert.Equal(0, WelvenexByteArrayUtil.Compare(null, null));
            Assert.Equal(-1, WelvenexByteArrayUtil.Compare(null, new byte[0]));
            Assert.Equal(1, WelvenexByteArrayUtil.Compare(new byte[0], null));
            Assert.Equal(-1, WelvenexByteArrayUtil.Compare(new byte[] { 9 }, new byte[] { 1, 1 }));
            Assert.True(WelvenexByteArrayUtil.Compare(new byte[] { 1, 2, 3 }, new byte[] { 1, 2, 4 }) < 0);
            Assert.True(WelvenexByteArrayUtil.Compare(new byte[] { 1, 200 }, new byte[] { 1, 2 }) > 0);
            Assert.Equal(0, WelvenexByteArrayUtil.Compare(new byte[] { 5, 6 }, new byte[] { 5, 6 }));
        }

        [Fact]
        public void ToHexString_PadsEachByteAndHonoursCase()
        {
            byte[] data = { 0x0A, 0xFF, 0x00 };
            Assert.Equal("0aff00", WelvenexByteArrayUtil.ToHexString(data));
            Assert.Equal("0x0AFF00", WelvenexByteArrayUtil.ToHexStringPrefix(data, false));
        }

        [Fact]
        public void FormatJson_IndentsNestedObjectsAndKeepsValueKinds()
        {
            string formatted = WelvenexJsonUtil.FormatJson("{\"a\":1,\"b\":{\"c\":\"x\",\"d\":true},\"e\":null}");
            string expected = "{\r\n"
                + "    \"a\":1,\r\n"
                + "    \"b\":\r\n"
                + "    {\r\n"
                + "        \"c\":\"x\",\r\n"
                + "        \"d\":true\r\n"
                + "    },\r\n"
                + "    \"e\":null\r\n"
                + "}";
            Assert.Equal(expected, formatted);
        }

        [Fact]
        public void JsonToDictionary_GivesEmptyDictionaryForBadJson()
        {
            Dictionary<string, object> result = WelvenexJsonUtil.JsonToDictionary("{not json");
            Assert.NotNull(result);
            Assert.Empty(result);
        }
    }
}
