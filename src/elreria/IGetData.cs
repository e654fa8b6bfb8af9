/*
 * Serves the grid's data requests. flexigridlist loads a DataSet through an allowlisted reflective
 * call, filters and sorts its first table by the request values, cuts out the requested page and
 * returns a FlexigridObject as JSON. Row ids come from the key column that
 * DataGridView.DataKeyNames stored in Session. ColumnType and CustomizeBtn are plain value
 * holders; ColumnType describes one grid column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Reflection;
using System.Data;

namespace elreria
{
    // 获取数据
    public class IGetData
    {
        public string flexigridlist(GridParam gp, object NamespaceClass, object Methodname, object dllName)
        {
            // Page and Rp must be integer text, or int.Parse throws before any data is loaded.
            int Page = int.Parse(gp.Page);      // 当前显示页
            int PageSize = int.Parse(gp.Rp);    // 每页显示

            string qtype = gp.Qtype;            // 查询条件 
            string query = gp.Query;            // 查询关键词

            string Sortname = gp.Sortname;      // Sortname
            string Sortorder = gp.Sortorder;    // Sortorder


            DataSet ds = SetDataSet(NamespaceClass.ToString(), Methodname.ToString(), dllName.ToString());

            DataTable table = ds.Tables[0];                 // 得到服务端 DataTable
            // tableClone starts as the full, unfiltered table, so with no search and no sort it is
            // returned as loaded.
            DataTable tableClone = table.Copy();            // 得到服务端数据复制副本

            try
            {
                if (!string.IsNullOrEmpty(qtype) && !string.IsNullOrEmpty(query))
                {
                    tableClone.Rows.Clear();
                    DataRow[] dr;
                    // Exact match is used only for int, float, double, decimal, long and short
                    // columns; any other type uses a prefix search.
                    if (table.Columns[qtype].DataType == typeof(int) || table.Columns[qtype].DataType == typeof(float) || table.Columns[qtype].DataType == typeof(double) || table.Columns[qtype].DataType == typeof(decimal) || table.Columns[qtype].DataType == typeof(long) || table.Columns[qtype].DataType == typeof(short))
                    {
                        // The query is parsed and reformatted with the invariant culture, so 3.50
                        // on column Price gives Price = 3.5.
                        dr = table.Select(qtype + " = " + double.Parse(query, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));   // 精确查询
                    }
                    else
                    {
                        // Quotes are doubled so the value stays inside the literal, e.g. ab'c
                        // gives Name Like 'ab''c%'.
                        dr = table.Select(qtype + " Like '" + query.Replace("'", "''") + "%'"); // 模糊查询
                    }
                    foreach (DataRow d in dr)
                    {
                        tableClone.Rows.Add(d.ItemArray);
                    }
                    // The sort step below reads from table, so it now works on the filtered rows.
                    table = tableClone.Copy();  // 将过滤后的结果赋值回原对象
                }

                // Without a usable column name and an order of asc or desc, the rows keep their
                // order.
                if (!string.IsNullOrEmpty(Sortname) && Sortname != "undefined" && (Sortorder == "asc" || Sortorder == "desc"))
                {
                    DataRow[] dr = table.Select("", Sortname + " " + Sortorder);
                    tableClone.Rows.Clear();

                    foreach (DataRow d in dr)
                    {
                        tableClone.Rows.Add(d.ItemArray);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Errors above are swallowed. A filter that fails after the clear, such as a
            // non-numeric query on a numeric column, leaves no rows, while a failed sort keeps the
            // filtered rows unsorted.
            FlexigridObject FlexiObj = new FlexigridObject();
            //datagrid固定属性
            FlexiObj.page = Page;
            // Counts all matching rows before paging, so the client sees the full total.
            FlexiObj.total = tableClone.Rows.Count;

            // Page 0 returns every row.
            tableClone = JsonHelp.GetPagedTable(tableClone, Page, PageSize);

            //当唯一标识列作为键值时,此时应将标识列包含在显示列中
            string keyValue = string.Concat(HttpContext.Current.Session["zldd_DataKeyNames"]);

            DataColumnCollection dc = tableClone.Columns;
            FlexigridRow Fo;
            foreach (DataRow dr in tableClone.Rows)
            {
                Fo = new FlexigridRow();
                // The key column must exist in the table; its value as text becomes the row id.
                Fo.id = dr[keyValue].ToString();
                Fo.cell = GetPropertyList(dr, dc);
                FlexiObj.rows.Add(Fo);
            }
            return JsonHelp.ToJson(FlexiObj);
        }

        private List<string> GetPropertyList(DataRow dr, DataColumnCollection dc)
        {
            List<string> lstrow = new List<string>();
            foreach (DataColumn d in dc)
            {
                // DBNull prints as an empty string, so null values become empty cells.
                lstrow.Add(dr[d.ColumnName].ToString());
            }
            return lstrow;
        }

        /// <summary>
        /// The named method is called with no arguments and its result must be a DataSet; only its
        /// first table is used.
        /// </summary>
        public DataSet SetDataSet(string NamespaceClass, string Methodname, string dllName)
        {
            //取数方法同样须列在 Web.config 的 zlddDoNet.AllowedMethods 中
            if (Array.IndexOf(("" + System.Web.Configuration.WebConfigurationManager.AppSettings["zlddDoNet.AllowedMethods"]).Split(','), dllName + ":" + NamespaceClass + "." + Methodname) == -1)
                throw new UnauthorizedAccessException("不允许调用的方法: " + NamespaceClass + "." + Methodname);
            object instance = CreateObjectNoCache(dllName, NamespaceClass);
            Type oType = instance.GetType();
            MethodInfo oMethodInfo = oType.GetMethod(Methodname);              // MethodName

            return oMethodInfo.Invoke(instance, null) as DataSet;
        }

        /// <summary>
        /// Returns null when the assembly or type cannot be loaded; callers call GetType on the
        /// result at once, so that shows up as an exception there.
        /// </summary>
        public static object CreateObjectNoCache(string AssemblyPath, string classNamespace)
        {
            try
            {
                return Assembly.Load(AssemblyPath).CreateInstance(classNamespace);
            }
            catch
            {
                return null;
            }
        }
    }


    public class CustomizeBtn
    {
        private string _text;       //外观
        private string _cssClass;   //CSS
        private string _onclientClick; //事件


        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string CssClass
        {
            get { return _cssClass; }
            set { _cssClass = value; }
        }

        public string OnclientClick
        {
            get { return _onclientClick; }
            set { _onclientClick = value; }

        }

    }

    /// <summary>
    /// Serializable so DataGridView can keep an array of these in ViewState.
    /// </summary>
    [Serializable]
    public class ColumnType
    {
        private string _headerText;     //列头
        private string _dataField;      //绑定字段
        private int _width;             //宽度
        private bool _visible = true;   //是否显示
        private string _align;          //对齐方式
        private bool _sortable;         //是否排序

        public string HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; }
        }

        public string DataField
        {
            get { return _dataField; }
            set { _dataField = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public string Align
        {
            // Never returns null: an unset alignment reads as left.
            get { return _align == null ? "left" : _align; }
            set { _align = value; }
        }

        public bool Sortable
        {
            get { return _sortable; }
            set { _sortable = value; }
        }
    }
}
