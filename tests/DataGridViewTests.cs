/*
 * Renders a DataGridView straight to a string writer, with no site running, and checks how each
 * column's hide flag is written into the script.
 */
using System.IO;
using System.Web.UI;
using elreria;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 不经站点直接输出 DataGridView 控件
    /// </summary>
    public class DataGridViewTests
    {
        [Fact]
        public void OnlyColumnsSetInvisibleAreHidden()
        {
            var grid = new elreria.DataGridView { ID = "g", BoundField = new[] { new ColumnType { DataField = "a" }, new ColumnType { DataField = "b", Visible = false } } };
            var text = new StringWriter();
            grid.RenderControl(new HtmlTextWriter(text));
            // Visible and hidden entries are spaced differently in the output, so these strings
            // match the rendered text exactly. Only b carries hide:true.
            Assert.Contains("name: 'a',width:100, align:'left'}", text.ToString());
            Assert.Contains("name: 'b', width:100,hide:true,align:'left'}", text.ToString());
        }
    }
}
