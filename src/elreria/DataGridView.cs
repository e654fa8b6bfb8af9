/*
 * ASP.NET web control that renders a hidden table plus a script which turns that table into a
 * jQuery flexigrid on page load. Columns come from BoundField; paging, title, size, buttons and
 * data-source names come from the other properties, most of them kept in ViewState. The script
 * points the grid at zlddDoNet.ashx with METHAD=elreria.IGetData.flexigridlist. DataKeyNames is
 * kept in Session because that method reads it there to fill each row's id. Scripts and the
 * stylesheet are embedded web resources registered during PreRenderComplete, and BoundField must
 * be set before Render, which clears it after building the script.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.ComponentModel;
using System.Web.UI.HtmlControls;

namespace elreria
{
    /// <summary>
    /// Its int Width and Height are pixel values for the grid script, separate from the size units
    /// of the WebControl base.
    /// </summary>
    public class DataGridView : WebControl
    {
        /// <summary>
        /// 是否开启 回传页面 需要前台设置 
        /// </summary>
        public bool PagePostBack
        {
            get
            {
                object pagePostBack = ViewState["PagePostBack"];
                if (pagePostBack == null)
                    return false;
                else
                    return bool.Parse(pagePostBack.ToString());
            }
            set
            {
                ViewState["PagePostBack"] = value;
            }
        }
        /// <summary>
        /// 设置宽度
        /// </summary>
        public int Width
        {
            // Defaults to 830 pixels and is written as the grid's width option.
            get
            {
                object width = ViewState["zldd_Width"];
                if (width == null)
                    return 830;
                else
                    return int.Parse(width.ToString());
            }
            set
            {
                ViewState["zldd_Width"] = value;
            }
        }

        /// <summary>
        /// 设置高度：高度应在前台页面传递
        /// </summary>
        public int Height
        {
            // A stored height is reduced by 90 before it reaches the grid, so 500 becomes 410, the
            // same value used when nothing is set.
            get
            {
                object height = ViewState["Height"];
                if (height == null)
                    return 410; //全屏体验度最高
                else
                    return int.Parse(height.ToString()) - 90;
            }
            set
            {
                ViewState["Height"] = value;
            }
        }


        /// <summary>
        /// PageSize 每页显示的记录
        /// </summary>
        public int PageSize
        {
            // Rows per page, written unquoted as the rp option so the script gets a number;
            // defaults to 15.
            get
            {
                object PageSize = ViewState["zldd_PageSize"];
                if (PageSize == null)
                    return 15;
                else
                    return int.Parse(PageSize.ToString());
            }
            set
            {
                ViewState["zldd_PageSize"] = value;
            }
        }
        /// <summary>
        /// 数据键名 在加载数据时需要 设置keyvalue的值 之外需要在ColumnType中 添加dataField为keyvalue值的字段值显示被隐藏的
        /// 主键
        /// </summary>
        /// <exception cref="System.Exception">DataKeyNames不能为空</exception>
        public string DataKeyNames
        {
            set
            {
                HttpContext.Current.Session["zldd_DataKeyNames"] = value;
            }
            // Kept in Session, so every grid in the same session shares one key name; reading it
            // before any page has set it throws.
            get
            {
                object DataKeyNames = HttpContext.Current.Session["zldd_DataKeyNames"];
                if (DataKeyNames == null)
                    throw new Exception("DataKeyNames不能为空,请您指定....[如果您不需要主键,您可以任意指定字段为主键,但该字段必须包含在数据源中]");
                return DataKeyNames.ToString();
            }
        }
        /// <summary>
        /// 以上述绑定数据类型是否与表中名称是否一致为依据
        /// </summary>
        public ColumnType[] BoundField
        {
            // ColumnType is marked Serializable, which lets the array be stored in ViewState.
            set
            {
                ViewState["ColumnType"] = value;
            }
            get
            {
                object ColumnTypes = ViewState["ColumnType"];
                if (ColumnTypes == null)
                    return null;
                else
                    return (ColumnType[])ColumnTypes;
            }
        }

        /// <summary>
        /// Registration is delayed to PreRenderComplete so it runs after every control's PreRender.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // 在 Control 对象加载之前进行的逻辑操作
            this.Page.PreRenderComplete += new EventHandler(Page_PreRenderComplete);
            base.OnPreRender(e);
        }

        /// <summary>
        /// The outer tag from base.Render comes first, then the hidden table whose id, zldd plus
        /// ClientID, is the one the script selects, then the script itself.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            writer.Write("  <table id='zldd" + this.ClientID + "' style='display: none'></table>" + CreateDataJs());
        }

        private void Page_PreRenderComplete(object sender, EventArgs e)
        {
            // The inline script calls $, so jQuery must be available before it runs.
            this.Page.ClientScript.RegisterClientScriptResource(GetType(), "elreria.js.jquery.js");
            this.Page.ClientScript.RegisterClientScriptResource(GetType(), "elreria.js.datagrid.js");
            RegisterCssFile();
        }

        private void RegisterCssFile()
        {
            HtmlLink cssl = new HtmlLink();
            cssl.Attributes["type"] = "text/css";
            cssl.Attributes["rel"] = "stylesheet";
            cssl.Attributes["href"] = Page.ClientScript.GetWebResourceUrl(GetType(), "elreria.grid.css");

            // Page.Header is null without a server-side head element, so the page needs <head
            // runat="server"> or this throws.
            Page.Header.Controls.Add(cssl);
        }

        /// <summary>
        /// Builds the inline script. When BoundField is null it returns only an image and a
        /// not-bound message instead, with no script.
        /// </summary>
        private string CreateDataJs()
        {
            StringBuilder getTableDataJs = new StringBuilder();


            getTableDataJs.Append("<script type=\"text/javascript\">");//js开头

            getTableDataJs.Append("$(function(){");//jq开头              //页面加载后马上打开流程 


            getTableDataJs.Append("$(\"#zldd" + this.ClientID + "\").flexigrid({");
            getTableDataJs.Append("url: 'zlddDoNet.ashx?METHAD=elreria.IGetData.flexigridlist&DLL=elreria',");//设置url
            getTableDataJs.Append("dataType: 'json',");
            getTableDataJs.Append("colModel: [");

            if (BoundField == null)
            {
                string trueImg = Page.ClientScript.GetWebResourceUrl(GetType(), "elreria.images.next.gif");
                trueImg = "<img src=\"" + trueImg + "\"></img>";
                return trueImg + "尚未绑定数据源";
            }

            ColumnType[] columnTypes = BoundField;     //字段属性
            int len = columnTypes.Length;

            for (int i = 0; i < len; i++)
            {
                string width = columnTypes[i].Width <= 0 ? "100" : columnTypes[i].Width.ToString();
                string visibleStr = columnTypes[i].Visible == false ? "hide:true," : "";
                string sortableStr = columnTypes[i].Sortable == true ? "sortable:true," : "";
                string alignStr = columnTypes[i].Align == null ? "align:'left'" : "align:'" + columnTypes[i].Align + "'";
                // Example: HeaderText No, DataField ID, Width 0, Visible true, Sortable true and
                // Align unset yield { display: 'No', name: 'ID',width:100,
                // sortable:true,align:'left'}. Only the last column omits the trailing comma,
                // which keeps the array valid.
                if (i != len - 1)
                { getTableDataJs.Append("{ display: '" + columnTypes[i].HeaderText + "', name: '" + columnTypes[i].DataField + "',width:" + width + ", " + sortableStr  + visibleStr  + alignStr + "},"); }
                else
                { getTableDataJs.Append("{ display: '" + columnTypes[i].HeaderText + "', name: '" + columnTypes[i].DataField + "', width:" + width + "," + sortableStr + visibleStr + alignStr + "}"); }
            }
            getTableDataJs.Append("],");

            // The button list is written only when at least one button is on. Each button ends
            // with a comma, and the closing separator item keeps the list valid. The onpress
            // handlers AddBtn and DeleteBtn are global functions the page's own script must
            // define.
            if (ShowAddBtn || ShowDeleteBtn)
            {
                getTableDataJs.Append("buttons: [");
                if (ShowAddBtn) getTableDataJs.Append("{ name: '添加', bclass: 'zlddAdd',onpress:AddBtn },");
                if (ShowDeleteBtn) getTableDataJs.Append("{ name: '删除', bclass: 'zlddDelete',onpress:DeleteBtn },");
                getTableDataJs.Append("{ separator: true }");
                getTableDataJs.Append("],");

            }
            //设置query的值
            getTableDataJs.Append("searchitems:[");
            // The search fields and the initial sort column are fixed names, not taken from
            // BoundField.
            getTableDataJs.Append("{display: '企业名称', name: 'CDUMsg_ComID' },");
            getTableDataJs.Append("{display: '编号', name: 'CDUMsg_ID' }");
            getTableDataJs.Append("],");

            getTableDataJs.Append("sortname: 'CDUMsg_ID',");
            getTableDataJs.Append("sortorder: 'asc',");
            getTableDataJs.Append("usepager: true,");
            getTableDataJs.Append("title: '" + Title + "',");
            getTableDataJs.Append("useRp: true,");
            getTableDataJs.Append("rp: " + PageSize + ",");         //参数不加引号
            getTableDataJs.Append("showTableToggleBtn: true,");
            // Height already has 90 subtracted by its getter.
            getTableDataJs.Append("height:" + Height + ",");        //高度
            // The three data-source names go into the grid options as double-quoted strings.
            getTableDataJs.Append("nameSpaceClass: \"" + NameSpaceClass + "\",");
            getTableDataJs.Append("methodName:\"" + MethodName + "\",");
            getTableDataJs.Append("dllName: \"" + DllName + "\",");

            //设置定制列的属性
            //----操作
            if (CustomizeColumns != null)
            {
                // Precedence makes this ("" + Width) == "", so 100 is used only when Width prints
                // as an empty string.
                string trueWidth = "" + CustomizeColumns.Width == "" ? "100" : CustomizeColumns.Width.ToString();
                // The operation array holds six strings in this order: text, URL, argument name,
                // argument field index, header text and width.
                string operation = "operation:['" + CustomizeColumns.Text + "','" + CustomizeColumns.Url
                                   + "','" + CustomizeColumns.ArgsName + "','" + CustomizeColumns.ArgsFieldIndex
                                   + "','" + CustomizeColumns.HeaderText + "','" + trueWidth + "'],";
                getTableDataJs.Append(operation);
            }

            // width is the last option, so it has no trailing comma.
            getTableDataJs.Append("width: " + Width);
            getTableDataJs.Append("});");//grid结束

            //如果设置表格标题的特效
            if (TitleStyle != "") getTableDataJs.Append(" $('#zlddFtitle').css({" + TitleStyle + "}); ");

            getTableDataJs.Append("});");//jquery结束
            getTableDataJs.Append("</script>");//js结束

            // Removes the column set once its script is built, so BoundField reads null afterwards
            // until it is set again.
            this.ViewState["ColumnType"] = null;//删除刚刚绑定的字段

            return getTableDataJs.ToString();
        }

        #region 定制列的参数设置
        [
DefaultValue(""),
Category("Customize")
        ]
        public string Title
        {
            get
            {
                object title = ViewState["Title"];
                if (title == null)
                    return "信息列表页";
                else
                    return title.ToString();
            }
            set
            {
                ViewState["Title"] = value;
            }
        }

        /// <summary>
        /// Raw text placed inside a jQuery .css({...}) object, so color:'red' gives
        /// $('#zlddFtitle').css({color:'red'}). The id is fixed rather than per grid, and an empty
        /// string skips the call.
        /// </summary>
        [
DefaultValue(""),
Category("Customize")
        ]
        public string TitleStyle
        {
            get
            {
                object titleStyle = ViewState["TitleStyle"];
                if (titleStyle == null)
                    return "";
                else
                    return titleStyle.ToString();
            }
            set
            {
                ViewState["TitleStyle"] = value;
            }
        }

        #endregion


        //设置NameSpaceClass MethodName DllName
        [
        	DefaultValue(""),
            Category("Customize")
        ]
        public string NameSpaceClass
        {
            get
            {
                object nsc = ViewState["NameSpaceClass"];
                return nsc == null ? "" : nsc.ToString();
            }
            set
            {
                ViewState["NameSpaceClass"] = value;
            }
        }

        [
        	DefaultValue(""),
            Category("Customize")
        ]
        public string MethodName
        {
            get
            {
                object mn = ViewState["MethodName"];
                return mn == null ? "" : mn.ToString();
            }
            set
            {
                ViewState["MethodName"] = value;
            }
        }

        [
        	DefaultValue(""),
            Category("Customize")
        ]
        public string DllName
        {
            get
            {
                object dn = ViewState["DllName"];
                return dn == null ? "" : dn.ToString();
            }
            set
            {
                ViewState["DllName"] = value;
            }
        }

        /// <summary>
        /// Uses the same ViewState keys as the NameSpaceClass, MethodName and DllName properties,
        /// so calling it equals setting all three.
        /// </summary>
        public void SetConfig(String NameSpaceClass, String MethodName, String DllName)
        {
            ViewState["NameSpaceClass"] = NameSpaceClass;
            ViewState["MethodName"] = MethodName;
            ViewState["DllName"] = DllName;
        }

        [
        	DefaultValue(""),
            Category("Customize")
        ]
        public bool ShowAddBtn
        {
            get
            {
                object sab = ViewState["ShowAddBtn"];
                return sab == null ? false : bool.Parse(sab.ToString());
            }
            set
            {
                ViewState["ShowAddBtn"] = value;
            }
        }

        [
        	DefaultValue(""),
            Category("Customize")
        ]
        public bool ShowDeleteBtn
        {
            get
            {
                object sdb = ViewState["ShowDeleteBtn"];
                return sdb == null ? false : bool.Parse(sdb.ToString());
            }
            set
            {
                ViewState["ShowDeleteBtn"] = value;
            }
        }

        /// <summary>
        /// Null unless set; when set, CreateDataJs adds an operation option for a custom column.
        /// </summary>
        [Category("Customize")]
        public CusCol CustomizeColumns
        {
            set
            {
                ViewState["CusCol"] = value;
            }
            get
            {
                object CusCols = ViewState["CusCol"];
                if (CusCols == null)
                    return null;
                else
                    return CusCols as CusCol;
            }
        }
    }

    public class GridProperty
    {
    }

    /// <summary>
    /// One grid row: id is the key column's value, and cell holds every column's text in table
    /// column order, as filled by IGetData.flexigridlist.
    /// </summary>
    public class FlexigridRow
    {
        public string id;
        public List<string> cell = new List<string>();
    }

    /// <summary>
    /// Top-level object that JavaScriptSerializer turns into the grid's reply: the page number, the
    /// total matching rows before paging, and the rows of the current page.
    /// </summary>
    public class FlexigridObject
    {
        public int page;
        public int total;
        public List<FlexigridRow> rows = new List<FlexigridRow>();
    }
}
