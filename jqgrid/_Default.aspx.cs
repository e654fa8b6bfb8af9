/*
 * Sets up a demo grid page. On the first request, Page_Load describes five bound columns and one
 * link column, then sets size, paging, title and toolbar options on DataGridView1. It passes the
 * class name, the name of the test method and the namespace to SetConfig. test builds an in-memory
 * table whose column names match each DataField set in Page_Load.
 */
using System;
using System.Data;
using elreria;

namespace jqgrid
{
    public class _Default : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected DataGridView DataGridView1;
        protected System.Web.UI.WebControls.Button Button1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Grid setup runs only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                ColumnType[] ct = new ColumnType[5];
                ct[0] = new ColumnType();
                ct[0].HeaderText = "编号";
                ct[0].DataField = "CDUMsg_ID";
                ct[0].Sortable = true;
                ct[1] = new ColumnType();
                ct[1].HeaderText = "企业ID";
                ct[1].DataField = "CDUMsg_ComID";
                ct[1].Width = 50;
                ct[1].Sortable = true;
                ct[1].Align = "center";
                ct[2] = new ColumnType();
                ct[2].HeaderText = "标题";
                ct[2].DataField = "CDUMsg_Titile";
                ct[2].Width = 200;
                ct[3] = new ColumnType();
                ct[3].HeaderText = "正文";
                ct[3].DataField = "CDUMsg_Context";
                ct[3].Width = 259;
                ct[4] = new ColumnType();
                ct[4].HeaderText = "更新时间";
                ct[4].DataField = "CDUMsg_UpdateTime";
                // Text, Url and ArgsName each hold two comma-separated entries, so one custom
                // column carries two values per setting.
                CusCol cus = new CusCol();
                cus.ArgsFieldIndex = "0";
                cus.ArgsName = "CDUMsg_ID,CDUMsg_ID";
                cus.HeaderText = "详情";
                cus.Text = "添加,修改";
                cus.Url = "http://www.baidu.com/s,http://g.cn/";
                cus.Width = 150;
                DataGridView1.BoundField = ct;
                DataGridView1.CustomizeColumns = cus;
                DataGridView1.Width = 830;
                DataGridView1.PageSize = 10;
                DataGridView1.DataKeyNames = "CDUMsg_ID";
                // The second argument matches the name of the test method below, so the two must
                // stay in step.
                DataGridView1.SetConfig("jqgrid._Default", "test", "jqgrid");
                DataGridView1.TitleStyle = "color:\"red\",\"text-align\":\"center\"";
                DataGridView1.Title = "flexGrid 的表头示例";
                DataGridView1.ShowDeleteBtn = false;
                DataGridView1.ShowAddBtn = true;
            }
        }

        public DataSet test()
        {
            DataTable dt = new DataTable();
            // Only the ID column is typed as double; the other four columns default to string.
            dt.Columns.Add("CDUMsg_ID", typeof(double));
            dt.Columns.Add("CDUMsg_ComID");
            dt.Columns.Add("CDUMsg_Titile");
            dt.Columns.Add("CDUMsg_Context");
            dt.Columns.Add("CDUMsg_UpdateTime");
            // The loop runs from 1 to 101 inclusive, giving 101 rows with IDs 1 to 101. With
            // PageSize 10, that is ten full pages and one row left over.
            for (int i = 1; i <= 101; i++)
            {
                DataRow dr = dt.NewRow();
                dr[0] = i;
                dr[1] = "2010-" + i;
                dr[2] = "标题............." + i;
                dr[3] = "白天很傻很天真,晚上很黄很暴力..." + i;
                // Each row stores the time it was built, so this value changes on every call to
                // test.
                dr[4] = DateTime.Now;
                dt.Rows.Add(dr);
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }
    }
}
