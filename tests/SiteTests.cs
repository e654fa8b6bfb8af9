/*
 * Drives the running site over HTTP: the grid script Default.aspx writes, the zlddDoNet.ashx data
 * handler, a postback, and the handler's allow-list. Form posts name their fields by type, with
 * the GridParam JSON first and then three quoted strings for the data class, method and assembly.
 * Because the grid's key names come from the page's session, list requests share one cookie
 * container with an earlier Default.aspx load.
 */
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 站点:Default.aspx、回传、zlddDoNet.ashx 的取数与通用调用
    /// </summary>
    [Collection("Site")]
    public class SiteTests
    {
        /// <summary>
        /// METHAD names the class and method to call, and DLL names its assembly; the same pair
        /// appears in the allow-list refusal text.
        /// </summary>
        private const string FlexigridList = "zlddDoNet.ashx?METHAD=elreria.IGetData.flexigridlist&DLL=elreria";
        private readonly SiteFixture site;

        public SiteTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Captures the hidden table plus the inline script after it, stopping at the first
        /// &lt;/script&gt;. If nothing matches it returns an empty string.
        /// </summary>
        private static string GridScript(string html)
        {
            return Regex.Match(html, @"<table id='zlddDataGridView1' style='display: none'></table><script type=""text/javascript"">.*?</script>").Value;
        }

        [Fact]
        public void DefaultPageWritesTheGridScript()
        {
            string html = site.Get("Default.aspx", new CookieContainer());
            string script = GridScript(html);

            Assert.Contains("$(\"#zlddDataGridView1\").flexigrid({url: '" + FlexigridList + "'", script);
            foreach (string field in new[] { "CDUMsg_ID", "CDUMsg_ComID", "CDUMsg_Titile", "CDUMsg_Context", "CDUMsg_UpdateTime" })
                Assert.Contains("name: '" + field + "'", script);
            Assert.Contains("rp: 10,", script);
            Assert.Contains("title: 'flexGrid 的表头示例',", script);
            // The operation array carries the comma-separated texts, URLs and argument names of
            // the custom column, followed by its other settings.
            Assert.Contains("operation:['添加,修改','http://www.baidu.com/s,http://g.cn/','CDUMsg_ID,CDUMsg_ID','0','详情','150']", script);
            Assert.Contains("nameSpaceClass: \"jqgrid._Default\",methodName:\"test\",dllName: \"jqgrid\"", script);
            Assert.Matches("<link type=\"text/css\" rel=\"stylesheet\" href=\"/WebResource.axd", html);
            // Two scripts and one stylesheet come from embedded resources.
            Assert.Equal(2, Regex.Matches(html, "<script src=\"/WebResource.axd").Count);
        }

        private JObject List(CookieContainer cookies, int page, string sortorder, string qtype, string query)
        {
            // Sorting is always on CDUMsg_ID, and page size is fixed at 10.
            var param = new JObject { ["page"] = page, ["rp"] = 10, ["sortname"] = "CDUMsg_ID", ["sortorder"] = sortorder, ["query"] = query, ["qtype"] = qtype };
            // The page's own nameSpaceClass, methodName and dllName are sent as quoted strings
            // under System.Object[0] to [2].
            return JObject.Parse(site.Post(FlexigridList, cookies,
                "elreria.GridParam, elreria", param.ToString(),
                "System.Object[0]", "\"jqgrid._Default\"",
                "System.Object[1]", "\"test\"",
                "System.Object[2]", "\"jqgrid\""));
        }

        [Fact]
        public void FlexigridListPagesSortsAndSearches()
        {
            var cookies = new CookieContainer();
            // Loading the page first stores its DataKeyNames in the session behind these cookies.
            site.Get("Default.aspx", cookies);

            // 101 rows at 10 per page leaves only row 101 on page 11.
            JObject last = List(cookies, 11, "asc", "", "");
            Assert.Equal(101, (int)last["total"]);
            Assert.Equal("101", (string)Assert.Single(last["rows"])["id"]);

            // Descending order puts id 101 first on page 1.
            Assert.Equal("101", (string)List(cookies, 1, "desc", "", "")["rows"][0]["id"]);
            Assert.Equal(13, (int)List(cookies, 1, "asc", "CDUMsg_ComID", "2010-1")["total"]);

            JObject byId = List(cookies, 1, "asc", "CDUMsg_ID", "5");
            Assert.Equal("5", (string)Assert.Single(byId["rows"])["id"]);
            // An empty query does not filter, so all 101 rows are counted.
            Assert.Equal(101, (int)List(cookies, 1, "asc", "CDUMsg_ID", "")["total"]);
        }

        [Fact]
        public void FlexigridListWithoutThePagesSessionAnswersTheError()
        {
            // DataKeyNames 存在页面的 Session 中,没有它就取不到每行的 id
            string answer = site.Post(FlexigridList, new CookieContainer(),
                "elreria.GridParam, elreria", "{\"page\":1,\"rp\":10}",
                "System.Object[0]", "\"jqgrid._Default\"", "System.Object[1]", "\"test\"", "System.Object[2]", "\"jqgrid\"");
            // With no session, the invoked method throws, and the handler answers with the plain
            // message of the resulting TargetInvocationException.
            Assert.Equal("Exception has been thrown by the target of an invocation.", answer);
        }

        [Fact]
        public void PostbackRendersTheGridFromViewState()
        {
            var cookies = new CookieContainer();
            string html = site.Get("Default.aspx", cookies);
            var fields = new System.Collections.Generic.List<string>();
            // Copies the hidden ASP.NET fields, such as the view state, so the server accepts the
            // post as a postback.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"__[A-Z]+\" value=\"([^\"]*)\""))
                fields.AddRange(new[] { m.Groups[1].Value, m.Groups[2].Value });
            // Posts Button1 with its caption as the submit field.
            fields.AddRange(new[] { "Button1", "提交" });

            string postback = site.Post("Default.aspx", cookies, fields.ToArray());

            // Checking that the first script is not empty keeps the equality below from passing on
            // two empty strings.
            Assert.NotEqual("", GridScript(html));
            Assert.Equal(GridScript(html), GridScript(postback));
        }

        [Fact]
        public void HandlerCallsListedMethodsAndAnswersJsonOrTheError()
        {
            var cookies = new CookieContainer();
            string json = site.Get("zlddDoNet.ashx?METHAD=jqgrid._Default.test&DLL=jqgrid", cookies);
            // A plain GET with no form fields still calls the listed method. The DataSet comes
            // back indented, with Tables and Rows, and the first id is written as 1.0.
            Assert.Matches("^{\\s*\"Tables\": \\[\\s*{\\s*\"Rows\": \\[\\s*{\\s*\"CDUMsg_ID\": 1.0,", json);
            Assert.Equal(101, ((JArray)JObject.Parse(json)["Tables"][0]["Rows"]).Count);

            // 没有列在 Web.config 的 zlddDoNet.AllowedMethods 中的方法不调用
            string refused = site.Post("zlddDoNet.ashx?METHAD=elreria.IGetData.SetDataSet&DLL=elreria", cookies,
                "System.String[0]", "jqgrid._Default", "System.String[1]", "test", "System.String[2]", "jqgrid");
            Assert.Equal("不允许调用的方法: elreria.IGetData.SetDataSet", refused);
        }
    }
}
