/*
 * JSON helpers for the grid: a hand-built conversion from a DataTable to a string, a
 * JavaScriptSerializer wrapper used for the grid reply, and a pager that copies one page of rows
 * into a table with the same columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;

namespace elreria
{
    public class JsonHelp
    {
        //转换数据集为json串
        public static string DataTable2Json(DataTable dt)
        {
            StringBuilder jsonBuilder = new StringBuilder();
            jsonBuilder.Append("{\"");
            jsonBuilder.Append(dt.TableName);
            jsonBuilder.Append("\":[");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonBuilder.Append("{");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonBuilder.Append("\"");
                    jsonBuilder.Append(dt.Columns[j].ColumnName);
                    jsonBuilder.Append("\":\"");
                    jsonBuilder.Append(System.Web.HttpUtility.JavaScriptStringEncode(dt.Rows[i][j].ToString()));
                    jsonBuilder.Append("\",");
                }
                // Every pair ends with a comma, and the last comma is removed here; one row A=1 in
                // table T gives {"T":[{"A":"1"}]}.
                jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
                jsonBuilder.Append("},");
            }

            // Skipped for an empty table, where the last character is still the opening bracket.
            if (dt.Rows.Count > 0)
                jsonBuilder.Remove(jsonBuilder.Length - 1, 1);
            jsonBuilder.Append("]");
            jsonBuilder.Append("}");
            return jsonBuilder.ToString();
        }

        //转换对象为json串。
        public static string ToJson(Object obj)
        {
            System.Web.Script.Serialization.JavaScriptSerializer serialize = new System.Web.Script.Serialization.JavaScriptSerializer();
            return serialize.Serialize(obj);
        }
        /// <summary>
        /// 分页表格数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="PageIndex">页码,如果传入的页数是0,直接返回*参数dt*浑大的表哟</param>
        /// <param name="PageSize">每页大小</param>
        /// <returns></returns>
        public static DataTable GetPagedTable(DataTable dt, int PageIndex, int PageSize)
        {
            if (PageIndex == 0)
                return dt;              //0页代表每页数据，直接返回

            // Copy then Clear keeps the columns but drops the rows, so an empty page still has the
            // full schema.
            DataTable newdt = dt.Copy();

            newdt.Clear();              //克隆dt 
            // Pages start at 1. Page 3 of size 15 over 40 rows gives begin 30 and end 45, clipped
            // to 40, so rows 30 to 39 are copied.
            int rowbegin = (PageIndex - 1) * PageSize;
            int rowend = PageIndex * PageSize;

            // A page past the end, such as page 4 in that example, returns the empty table.
            if (rowbegin >= dt.Rows.Count)
            return newdt;               //源数据记录数小于等于要显示的首行,无数据显示

            if (rowend > dt.Rows.Count)
                rowend = dt.Rows.Count;

            for (int i = rowbegin; i <= rowend - 1; i++)
            {
                DataRow newdr = newdt.NewRow();
                DataRow dr = dt.Rows[i];
                foreach (DataColumn column in dt.Columns)
                {
                    newdr[column.ColumnName] = dr[column.ColumnName];
                }
                newdt.Rows.Add(newdr);
            }
            return newdt;
        }
    }
}
