/*
 * Pins JsonHelper's text formats: DataTable rows become objects keyed by column name, and table
 * lists are wrapped with a rows value. JSON arrays are read back into a DataTable, dictionaries
 * become one object per pair, and models are serialized without their null properties.
 */
using System.Collections.Generic;
using System.Data;
using BelleRia.Tools.Json;
using Xunit;

namespace BelleRia.Tests
{
    public class JsonHelperTests
    {
        [Fact]
        public void DataTable2Json_WritesOneObjectPerRowKeyedByColumn()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Rows.Add(1, "甲");
            dt.Rows.Add(2, "乙");

            // The int column is written unquoted and the string column quoted; the Chinese text is
            // kept as is, not escaped.
            Assert.Equal("[{\"ID\":1,\"Name\":\"甲\"},{\"ID\":2,\"Name\":\"乙\"}]", JsonHelper.DataTable2Json(dt));
        }

        [Fact]
        public void DataTableList2Json_GivesEachTablesRowCountOrFuncResult()
        {
            DataTable a = new DataTable();
            a.Columns.Add("X");
            a.Rows.Add("1");
            DataTable b = new DataTable();
            b.Columns.Add("Y");

            // Without a function, rows is each table's row count, and an empty table gives
            // "data":[]. An empty list gives [].
            Assert.Equal("[{\"rows\":1,\"data\":[{\"X\":\"1\"}]},{\"rows\":0,\"data\":[]}]", JsonHelper.DataTableList2Json(new[] { a, b }));
            // When a function is passed, its result fills rows; here that is Rows.Count again, so
            // 1.
            Assert.Equal("[{\"rows\":1,\"data\":[{\"X\":\"1\"}]}]", JsonHelper.DataTableList2Json(new[] { a }, t => t.Rows.Count));
            Assert.Equal("[]", JsonHelper.DataTableList2Json(new DataTable[0]));
        }

        [Fact]
        public void Json2Datable_TakesColumnsFromFirstObjectAndFullWidthPunctuationBack()
        {
            // Columns are taken from the first object only. The full-width comma and colon in a
            // value are turned back into ',' and ':'.
            DataTable dt = JsonHelper.Json2Datable("[{\"A\":\"1\",\"B\":\"x，y：z\"},{\"A\":\"2\",\"B\":\"w\"}]");

            Assert.Equal(2, dt.Rows.Count);
            // The column name comes back with its surrounding quotes.
            Assert.Equal("\"A\"", dt.Columns[0].ColumnName);
            Assert.Equal("x,y:z", dt.Rows[0][1]);
            Assert.Equal("2", dt.Rows[1][0]);
            // An empty array yields null rather than an empty table.
            Assert.Null(JsonHelper.Json2Datable("[]"));
        }

        [Fact]
        public void Dic2Json_WritesEachPairAsItsOwnObject()
        {
            var dic = new SortedDictionary<string, int> { { "a", 1 }, { "b", 2 } };
            // Int values are written as quoted strings. SortedDictionary fixes the pair order so
            // the text can be compared exactly.
            Assert.Equal("[{\"a\":\"1\"},{\"b\":\"2\"}]", JsonHelper.Dic2Json(dic));
        }

        [Fact]
        public void ModelToJson_LeavesOutNullProperties()
        {
            string json = JsonHelper.ModelToJson(new Model { Name = "n" });
            // The expected text has a space after the colon, matching the formatting ModelToJson
            // uses.
            Assert.Contains("\"Name\": \"n\"", json);
            Assert.DoesNotContain("Remark", json);
        }

        private class Model
        {
            public string Name { get; set; }
            public string Remark { get; set; }
        }
    }
}
