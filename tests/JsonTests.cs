/*
 * Exercises three JSON helpers on small in-memory DataTables and objects. The DataTable and object
 * converters must produce exact strings and still escape quotes, backslashes and newlines.
 * GetPagedTable must cut one page out of a table. Serialize must keep typed values and read only
 * known fields into GridParam.
 */
using System.Collections.Generic;
using System.Data;
using DotNet.DT_Web.Json;
using elreria;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// JSON 帮助类:DT_Json、JsonHelp、Serialize
    /// </summary>
    public class JsonTests
    {
        /// <summary>
        /// Builds a table named "list" with an int id and a string name, e.g. Table(2) gives rows
        /// (1,"n1") and (2,"n2"). JsonHelp uses that table name as the top-level key.
        /// </summary>
        private static DataTable Table(int rows)
        {
            var dt = new DataTable("list");
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("name");
            for (int i = 1; i <= rows; i++) dt.Rows.Add(i, "n" + i);
            return dt;
        }

        [Fact]
        public void TablesAndObjectsBecomeJsonStrings()
        {
            // DT_Json writes every value as a string, so int 1 becomes "1". A table with no rows
            // still gives an empty array.
            Assert.Equal("{\"rows\":[{\"id\":\"1\",\"name\":\"n1\"},{\"id\":\"2\",\"name\":\"n2\"}]}", DT_Json.DataTableToJson("rows", Table(2)));
            Assert.Equal("{\"rows\":[]}", DT_Json.DataTableToJson("rows", Table(0)));
            var items = new List<CusCol> { new CusCol { Text = "a", Width = 5 } };
            Assert.Contains("\"Text\":\"a\"", DT_Json.ObjectToJson("items", items));
            // The int Width is quoted too, as "5".
            Assert.Contains("\"Width\":\"5\"", DT_Json.ObjectToJson("items", items));

            Assert.Equal("{\"list\":[{\"id\":\"1\",\"name\":\"n1\"},{\"id\":\"2\",\"name\":\"n2\"}]}", JsonHelp.DataTable2Json(Table(2)));
            Assert.Equal("{\"list\":[]}", JsonHelp.DataTable2Json(Table(0)));
            var grid = new FlexigridObject { page = 1, total = 1 };
            grid.rows.Add(new FlexigridRow { id = "7", cell = { "7", "x" } });
            // Unlike the table helpers, page and total stay JSON numbers here.
            Assert.Equal("{\"page\":1,\"total\":1,\"rows\":[{\"id\":\"7\",\"cell\":[\"7\",\"x\"]}]}", JsonHelp.ToJson(grid));

            // 含引号、反斜杠、换行的值仍是合法的 JSON
            const string odd = "a\"b\\c\nd";
            var quoted = new DataTable("list");
            quoted.Columns.Add("name");
            quoted.Rows.Add(odd);
            // Parsing the output back with Json.NET and getting the original string shows the
            // escaping is valid.
            Assert.Equal(odd, (string)JObject.Parse(JsonHelp.DataTable2Json(quoted))["list"][0]["name"]);
            Assert.Equal(odd, (string)JObject.Parse(DT_Json.DataTableToJson("rows", quoted))["rows"][0]["name"]);
            Assert.Equal(odd, (string)JObject.Parse(DT_Json.ObjectToJson("items", new List<CusCol> { new CusCol { Text = odd } }))["items"][0]["Text"]);
        }

        [Fact]
        public void GetPagedTableCutsOnePage()
        {
            DataTable dt = Table(25);
            // Page 0 gives back the same table instance, uncut.
            Assert.Same(dt, JsonHelp.GetPagedTable(dt, 0, 10));
            // Pages count from 1: page 3 of size 10 over 25 rows starts at row 21 and holds rows
            // 21 to 25, so five rows.
            DataTable last = JsonHelp.GetPagedTable(dt, 3, 10);
            Assert.Equal(5, last.Rows.Count);
            Assert.Equal(21, last.Rows[0]["id"]);
            // Page 4 would start at row 31, past the end, so it is empty.
            Assert.Empty(JsonHelp.GetPagedTable(dt, 4, 10).Rows);
        }

        [Fact]
        public void SerializeWritesDataWithConvertersAndReadsClasses()
        {
            string json = Serialize.Serializer(Table(1));
            // Whitespace is stripped so indentation does not matter. Here id stays the number 1,
            // not a string.
            Assert.Equal("{\"Rows\":[{\"id\":1,\"name\":\"n1\"}]}", json.Replace(" ", "").Replace("\r", "").Replace("\n", ""));

            // The numeric page arrives as the string "2". The unknown "other" key is ignored, and
            // the absent query stays null.
            var gp = (GridParam)Serialize.Deserialize("{\"page\":2,\"rp\":\"10\",\"qtype\":\"CDUMsg_ID\",\"other\":1}", typeof(GridParam));
            Assert.Equal("2", gp.Page);
            Assert.Equal("10", gp.Rp);
            Assert.Equal("CDUMsg_ID", gp.Qtype);
            Assert.Null(gp.Query);
        }
    }
}
