/*
 * Wraps Newtonsoft.Json for turning objects and DataTables into JSON and back. SerializeObject
 * produces compact output, keeping null members unless told to drop them. SerializeDatatable turns
 * a table into a list of column-name-to-value maps, one per row, and uses IsJson to lift cell text
 * that parses as a JSON object or array into parsed tokens, so it nests instead of being quoted.
 * The Deserialize methods parse a string, or an object's ToString text, into T or List<T>.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evvavex.Serialization.Json
{
    public static class JsonHelper
    {
        public static string SerializeObject(object obj)
        {
            // The default keeps null members, so they appear as "name":null.
            return SerializeObject(obj, NullValueHandling.Include);
        }
        
        public static string SerializeObject(object obj, NullValueHandling nullValueHandling)
        {
            var setting = new JsonSerializerSettings
            {
                        NullValueHandling = nullValueHandling,
            };
            return JsonConvert.SerializeObject(obj,Formatting.None, setting);
        }

        public static object SerializeDataTable(DataTable dt)
        {
            return SerializeDatatable(dt,NullValueHandling.Include);
        }

        public static object SerializeDatatable(DataTable dt, NullValueHandling nullValueHandling)
        {
            List<Dictionary<string, object>> list = null;
            // A table with no rows gives null, not an empty list.
            if (dt.Rows.Count > 0)
            {
                list = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dt.Rows)
                {
                    var map = new Dictionary<string, object>();
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // With Include every column is written; with Ignore a DBNull cell is left
                        // out of that row's map, so rows may differ in keys.
                        if(nullValueHandling == NullValueHandling.Include 
                           || (nullValueHandling == NullValueHandling.Ignore 
                               && dr[dc].GetType().Name != "DBNull"))
                        {
                            // Each cell is tested through its ToString text, so a cell "[1,2]"
                            // becomes a JArray and serializes as [1,2], while "{bad" fails to
                            // parse and stays a plain string.
                            if (IsJson(dr[dc].ToString()))
                            {
                                var valueString = dr[dc].ToString();
                                if (valueString.StartsWith("{") && valueString.EndsWith("}"))
                                {
                                    map[dc.ColumnName] = JToken.Parse(valueString);
                                }
                                else if (valueString.StartsWith("[") && valueString.EndsWith("]"))
                                {
                                    map[dc.ColumnName] = JArray.Parse(valueString);
                                }
                                else
                                    map[dc.ColumnName] = dr[dc];
                            }
                            else map[dc.ColumnName] = dr[dc];
                        }
                    }
                    list.Add(map);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns true only for text that starts and ends with braces or brackets and parses; any
        /// parse exception yields false.
        /// </summary>
        private static bool IsJson(string jsonString)
        {
            try
            {
                if (jsonString.StartsWith("{") && jsonString.EndsWith("}")) {
                    JToken.Parse(jsonString);
                }
                else if (jsonString.StartsWith("[") && jsonString.EndsWith("]")) {
                    JArray.Parse(jsonString);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works on any object through its ToString text, such as a JToken, so value must not be
        /// null; a string argument picks the string overload instead.
        /// </summary>
        public static T DeserializeObject<T>(this object value)
        {
            return DeserializeObject<T>(value.ToString());
        }

        public static T DeserializeObject<T>(this string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }

        public static List<T> DeserializeObjectList<T>(object value)
        {
            return DeserializeObjectList<T>(value.ToString());
        }

        public static List<T> DeserializeObjectList<T>(string value)
        {
            return JsonConvert.DeserializeObject<List<T>>(value);
        }
    }
}
