/*
 * Writes JSON text by hand from a DataTable or a list of objects, putting the rows in an array
 * under a property named by the caller. Each value is turned into text and escaped with
 * HttpUtility.JavaScriptStringEncode, so numbers and dates come out as JSON strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;

namespace DotNet.DT_Web.Json
{
    /// <summary>
    /// Json的摘要说明
    /// </summary>
    public class DT_Json
    {
        /// <summary>
        /// 数据量十分庞大的时候，不建议用这种方法
        /// </summary>
        /// <param name="jsonName"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string DataTableToJson(string jsonName, DataTable dt)
        {
            StringBuilder Json = new StringBuilder();
            Json.Append("{\"" + jsonName + "\":[");

            // With no rows only the wrapper is written, e.g. {"items":[]}.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Json.Append("{");
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Example: columns Id and Name holding 5 and a"b give
                        // "Id":"5","Name":"a\"b".
                        Json.Append("\"" + dt.Columns[j].ColumnName + "\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(dt.Rows[i][j].ToString()) + "\"");
                        // A comma follows every pair except the last, so the object stays valid
                        // JSON.
                        if (j < dt.Columns.Count - 1)
                        {
                            Json.Append(",");
                        }
                    }
                    Json.Append("}");
                    if (i < dt.Rows.Count - 1)
                    {
                        Json.Append(",");
                    }
                }
            }
            Json.Append("]}");
            return Json.ToString();
        }
        /// <summary>
        /// 一般用于创建对象列表 返回的是一个对象的JSON数组:自定义实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonName"></param>
        /// <param name="IL"></param>
        /// <returns></returns>
        public static string ObjectToJson<T>(string jsonName, IList<T> IL)
        {
            StringBuilder Json = new StringBuilder();
            Json.Append("{\"" + jsonName + "\":[");
            if (IL.Count > 0)
            {
                for (int i = 0; i < IL.Count; i++)
                {
                    // A new T is built for each item only to read its type, so T needs a public
                    // parameterless constructor; the properties listed are those of T, not of a
                    // subclass held in the list.
                    T obj = Activator.CreateInstance<T>();
                    Type type = obj.GetType();
                    PropertyInfo[] pis = type.GetProperties();

                    Json.Append("{");
                    for (int j = 0; j < pis.Length; j++)
                    {
                        // Convert.ToString turns a null property into an empty string, so nulls
                        // arrive as "".
                        Json.Append("\"" + pis[j].Name + "\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(Convert.ToString(pis[j].GetValue(IL[i], null))) + "\"");

                        if (j < pis.Length - 1)
                        {
                            Json.Append(",");
                        }
                    }
                    Json.Append("}");
                    if (i < IL.Count - 1)
                    {
                        Json.Append(",");
                    }
                }
            }
            Json.Append("]}");
            return Json.ToString();
        }
    }
}
