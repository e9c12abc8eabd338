/*
 * Converts JSON text to and from Dictionary<string, Object> with JavaScriptSerializer, and prints
 * it again with indentation. FormatJson parses the text, and BeautifyJson then writes each object
 * four spaces deeper per nesting level. It hands each value to ProcessJsonValue, which recurses
 * back into BeautifyJson for nested dictionaries and into itself for ArrayList items. Parse and
 * serialize failures are written to the console and replaced by an empty dictionary or an empty
 * string rather than thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Collections;
using System.Collections.Generic;


namespace ServiceLib
{
    public class WelvenexJsonUtil
    {
        public static Dictionary<string, Object> JsonToDictionary(string jsonData)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try {
                return jsSerializer.Deserialize<Dictionary<string, Object>>(jsonData);
            }
            catch(Exception e) {
                // On bad input the caller gets an empty dictionary, so FormatJson then prints only
                // an opening and a closing brace.
                Console.WriteLine(e.Message);
                return new Dictionary<string, Object>();
            }
        }

        public static string DictionaryToJson(Dictionary<string, Object> jsonObject)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try
            {
                StringBuilder sb = new StringBuilder();
                jsSerializer.Serialize(jsonObject, sb);
                return sb.ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // A serialization failure yields an empty string instead of an exception.
                return "";
            }
        }

        public static string FormatJson(string jsonData)
        {
            Dictionary<string, Object> jsonObj = JsonToDictionary(jsonData);
            return BeautifyJson(jsonObj);
        }

        private static string BeautifyJson(Dictionary<string, Object> jsonObj)
        {
            // The top level starts with no indent and steps four spaces for each nested level.
            return BeautifyJson(jsonObj, "", "    ");
        }

        private static string BeautifyJson(Dictionary<string, Object> jsonObj, string preSpace, string spaceStep)
        {
            if (jsonObj == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(64);
            sb.Append(preSpace + "{\r\n");
            // Copying to a list gives an index, so the comma can be left off after the last pair.
            var list = jsonObj.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                string key = item.Key;
                Object value = item.Value;
                sb.Append(preSpace + spaceStep + "\"" + key + "\":");
                ProcessJsonValue(sb, value, preSpace, spaceStep);
                if (i < list.Count - 1)
                {
                    sb.Append(",");
                }
                sb.Append("\r\n");
            }
            sb.Append(preSpace + "}");
            return sb.ToString();
        }

        private static void ProcessJsonValue(StringBuilder result, Object value, string preSpace, string spaceStep)
        {
            if (value == null)
            {
                result.Append("null");
            }
            else if (value is string)
            {
                // Strings are wrapped in double quotes.
                result.Append("\"" + value + "\"");
            }
            else if (value is int
                || value is double
                || value is decimal
                || value is float)
            {
                // Only these four numeric types are appended directly; other types such as long
                // reach the final ToString branch.
                result.Append(value);
            }
            else if (value is Dictionary<string, Object>)
            {
                // A nested object starts on a new line and is indented one step further, so at the
                // top level its opening brace sits four spaces in.
                result.Append("\r\n" + BeautifyJson((Dictionary<string, Object>)value, preSpace + spaceStep, spaceStep));
            }
            else if (value is bool)
            {
                // bool.ToString gives True or False, and lowering it yields JSON true or false.
                result.Append(value.ToString().ToLower());
            }
            else if (value is ArrayList)
            {
                // The opening bracket follows the key on the same line, after preSpace. Items are
                // separated by a comma and a line break, and each item is handled one level
                // deeper. The closing bracket follows the last item with no line break.
                result.Append(preSpace + "[\r\n");
                ArrayList list = (ArrayList)value;
                for (int i = 0; i < list.Count; i++)
                {
                    ProcessJsonValue(result, list[i], preSpace + spaceStep, spaceStep);
                    if (i < list.Count - 1)
                    {
                        result.Append(",\r\n");
                    }
                }
                result.Append(preSpace + "]");
            }
            else
            {
                result.Append(value.ToString());
            }
        }
    }
}
