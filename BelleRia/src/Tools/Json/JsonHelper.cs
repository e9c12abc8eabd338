/*
 * Converts ADO.NET tables to JSON and back, and serializes dictionaries and objects.
 * DataTable2Json turns each row into a column-name dictionary and serializes the list with a
 * JavaScriptSerializer from SerializerFactory. That serializer's DateTimeConver writes dates as
 * {"DateTime":"yyyy-MM-dd"}. The DataSet and table-list methods wrap each table's array together
 * with a row count. Json2Datable goes the other way using a regex and string splits rather than a
 * JSON parser, and ModelToJson uses Newtonsoft instead of the JavaScriptSerializer.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelleRia.Tools.Json
{
    public class JsonHelper
    {
        /// <summary>
        /// DataTable序列化为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string DataTable2Json(DataTable dt)
        {
            // The serializer carries the DateTime converter, so DateTime cells come out as a
            // nested object holding a date-only string rather than in the serializer's default
            // date form.
            JavaScriptSerializer serializer = SerializerFactory.Create();
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            foreach (DataRow dr in dt.Rows)
            {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    // Keys are column names, so each row becomes one JSON object; a table with no
                    // rows yields "[]".
                    row.Add(col.ColumnName, dr[col]);
                }
                list.Add(row);
            }
            return serializer.Serialize(list);
        }

        /// <summary>
        /// DataSet序列化为Json
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static string DataSet2Json(DataSet ds)
        {
            return DataTableList2Json(ds.Tables.Cast<DataTable>());
        }

        /// <summary>
        /// DataTable List序列化为Json
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string DataTableList2Json(IEnumerable<DataTable> list)
        {
            return DataTableList2Json(list, null);
        }

        /// <summary>
        /// DataTable List序列化为Json
        /// </summary>
        /// <param name="list"></param>
        /// <param name="func">重新定义Rows数：比如表里面有数据不全为dt.Rows.Count</param>
        /// <returns></returns>
        public static string DataTableList2Json(IEnumerable<DataTable> list, Func<DataTable, int> func)
        {
            int tCount = list.Count();
            StringBuilder sb = new StringBuilder(1000);
            int rows = 0;
            foreach (DataTable dt in list)
            {
                // Without func, rows is the table's row count. With func it is func's result
                // for that table.
                rows = dt.Rows.Count;
                if (func != null)
                {
                    rows = func(dt);
                }
                var json = DataTable2Json(dt);
                // Each table becomes {"rows":N,"data":[...]}; for example, tables of 3 and 0 rows
                // give [{"rows":3,"data":[...]},{"rows":0,"data":[]}].
                sb.Append("{\"rows\":" + rows + ",");
                sb.Append("\"data\":" + json + "},");
            }
            // TrimEnd drops the comma after the last table, and an empty sequence returns "[]".
            return "[" + sb.ToString().TrimEnd(',') + "]";
        }


        /// <summary>
        /// Json转成DataTable
        /// </summary>
        /// <param name="json">类似“{"AA":"55555555",PP:"777777"},{"AA":"11111111","PP":"assssssssss"}”</param>
        /// <returns></returns>
        public static DataTable Json2Datable(string json)
        {
            DataTable dt = null;

            // Each match is the text between a { and the next }, so every brace group is one row
            // and nested objects are not recognised.
            Regex r = new Regex("(?<={)[^}]+(?=})");//去{}内容
            MatchCollection mc = r.Matches(json);
            for (int i = 0; i < mc.Count; i++)
            {
                string row = mc[i].Value;
                string[] rows = row.Split(',');
                if (dt == null)
                {
                    dt = new DataTable();
                    // Columns come only from the first group; each name is the text before that
                    // field's first colon, kept as written with quotes and spaces included.
                    foreach (string rowss in rows)
                    {
                        DataColumn dc = new DataColumn();
                        string[] c = rowss.Split(':');
                        dc.ColumnName = c[0];
                        dt.Columns.Add(dc);
                    }
                }

                DataRow dr = dt.NewRow();
                for (int j = 0; j < rows.Length; j++)
                {
                    // A value is the text between the first and second colon, so anything after a
                    // second colon is lost. Full-width commas and colons survive the ASCII splits
                    // and are turned back into ASCII here, and double quotes are stripped. A row
                    // with more fields than the first throws on the column index.
                    dr[j] = rows[j].Split(':')[1].Trim().Replace("，", ",").Replace("：", ":").Replace("\"", "");
                }
                dt.Rows.Add(dr);
            }
            // Input with no brace group returns null, not an empty table.
            return dt;
        }

        /// <summary>
        /// 将字典转变为json
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string Dic2Json<TKey, TValue>(IDictionary<TKey, TValue> dic)
        {
            // Each pair becomes its own one-key object with the value quoted as text, e.g.
            // {a:1,b:2} gives [{"a":"1"},{"b":"2"}]; the ToString text of each key and value is
            // inserted as it stands.
            var value = dic.Select(a => string.Format("{{\"{0}\":\"{1}\"}}", a.Key, a.Value));
            var json = "[" + string.Join(",", value.ToArray()) + "]";
            return json;
        }
        /// <summary>
        /// 数据实体转成Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <returns></returns>
        public static string ModelToJson<T>(T model)
        {
            // Properties whose value is null are left out, and the output is indented.
            JsonSerializerSettings setting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var json = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, setting);
            return json;
        }
    }


    #region 序列化日期
    public static class SerializerFactory
    {
        /// <summary>
        /// Each call returns a new serializer with the DateTime converter registered.
        /// </summary>
        public static JavaScriptSerializer Create()
        {
            var serializer = new JavaScriptSerializer();
            serializer.RegisterConverters(
                new JavaScriptConverter[] { new DateTimeConver() });
            return serializer;
        }
    }

    internal class DateTimeConver : JavaScriptConverter
    {
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // The DateTime entry may hold a tick count, a date text or an empty string.
            if (dictionary.ContainsKey("DateTime"))
            {
                string text = dictionary["DateTime"].ToString();
                long ticks;
                // Numeric text is read as ticks, and empty text maps to DateTime.MinValue to match
                // what Serialize writes for it. Other text goes to DateTime.Parse, which throws if
                // it cannot read it.
                if (long.TryParse(text, out ticks))
                    return new DateTime(ticks, DateTimeKind.Unspecified);
                if (text.Length == 0)
                    return DateTime.MinValue;
                return DateTime.Parse(text);
            }
            else
                return null;
        }
        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            var result = new Dictionary<string, object>();
            // A null obj gives an empty dictionary.
            if (obj == null)
                return result;
            var date = (DateTime)obj;
            // DateTime.MinValue is written as an empty string. Any other date keeps only its date
            // part, so 2018-05-23 14:30 becomes "2018-05-23" and the time is not restored on
            // reading.
            if (date != DateTime.MinValue)
            {
                result["DateTime"] = date.ToString("yyyy-MM-dd");
            }
            else
            {
                result["DateTime"] = "";
            }
            return result;
        }

        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                // Listing both DateTime and DateTime? routes nullable date values through this
                // converter too.
                return new List<Type> { typeof(DateTime?), typeof(DateTime) };


            }
        }
    }
    #endregion



}
