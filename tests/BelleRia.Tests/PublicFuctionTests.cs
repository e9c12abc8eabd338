/*
 * Pins the defaults of PublicFuction's conversion helpers. CNull* give empty text, zero or a
 * marker date for null, DBNull or unparsable input, and the date-to-text helpers give empty text
 * for placeholder dates. CStr* treat blank text as zero, the max date or DBNull, but throw on bad
 * numbers. The SQL helpers double quotes, filter IN lists and escape LIKE wildcards.
 */
using System;
using BelleRia.Base;
using Xunit;

namespace BelleRia.Tests
{
    public class PublicFuctionTests
    {
        [Fact]
        public void CNullConversions_GiveDefaultsForNullDbNullAndBadText()
        {
            Assert.Equal("", PublicFuction.CNullToStr(DBNull.Value));
            Assert.Equal("d", PublicFuction.CNullToStr(null, "d"));
            Assert.Equal(0, PublicFuction.CNullToInt("abc"));
            Assert.Equal(12, PublicFuction.CNullToInt("12"));
            Assert.Equal(0L, PublicFuction.CNullToInt64(null));
            Assert.Equal(9000000000L, PublicFuction.CNullToInt64("9000000000"));
        }

        [Fact]
        public void CNullToDate_ReadsChineseDatesAndMarksMissingOrBadValues()
        {
            Assert.Equal(new DateTime(2024, 3, 5), PublicFuction.CNullToDate("2024年3月5日"));
            // Null gives DateTime.MaxValue but unparsable text gives MinValue, so the two cases
            // stay distinct.
            Assert.Equal(DateTime.MaxValue, PublicFuction.CNullToDate(null));
            Assert.Equal(DateTime.MinValue, PublicFuction.CNullToDate("not a date"));
        }

        [Fact]
        public void DateStrings_AreEmptyForPlaceholderDates()
        {
            Assert.Equal("2024-03-05", PublicFuction.CNullToDateString(new DateTime(2024, 3, 5, 10, 0, 0)));
            // MaxValue and 1900-01-01 both count as no date and give empty text.
            Assert.Equal("", PublicFuction.CNullToDateString(DateTime.MaxValue));
            Assert.Equal("", PublicFuction.CNullToDate(new DateTime(1900, 1, 1), "yyyy-MM-dd"));
            Assert.Equal("05/03", PublicFuction.CNullToDate(new DateTime(2024, 3, 5), "dd/MM"));
        }

        [Fact]
        public void CStrConversions_TreatBlankAsZeroOrMax()
        {
            Assert.Equal(0, PublicFuction.CStrToInt("  "));
            Assert.Equal(DateTime.MaxValue, PublicFuction.CStrToDate(""));
            Assert.Equal(DBNull.Value, PublicFuction.CStrToObj(" "));
            Assert.Equal("1.5", PublicFuction.CStrToDecNew("1.5000"));
            // Unlike CNullToInt, CStrToInt throws FormatException on non-numeric text.
            Assert.Throws<FormatException>(() => PublicFuction.CStrToInt("x"));
        }

        [Fact]
        public void SqlTextHelpers_EscapeQuotesAndFilterInLists()
        {
            Assert.Equal("O''Brien", PublicFuction.CStrToSqlStr("O'Brien"));
            Assert.Equal("", PublicFuction.CStrToSqlStr((object)DBNull.Value));
            // Items "1", "'x'", "" and "3": the non-numeric item becomes 0 and the empty one is
            // dropped, giving "1,0,3".
            Assert.Equal("1,0,3", PublicFuction.FormatIN("1,'x',,3"));
            // Each item is trimmed, stripped of its quotes and quoted again, and the trailing
            // empty item is dropped.
            Assert.Equal("'a','b'", PublicFuction.FormatStrIN("a, 'b' ,"));
            // The % wildcard is wrapped in brackets so that LIKE matches it literally.
            Assert.Equal("100[%]", PublicFuction.EscapeLikeStr("100%"));
        }
    }
}
