/*
 * Checks the grid's web resources and the first page a real browser draws. One test compares the
 * sorted names of the registered resources, then fetches each WebResource.axd link found in
 * Default.aspx. The other runs headless Chromium against the shared site and inspects the dumped
 * DOM for the first ten rows, the title and the operation links.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 表格的网页资源,及在 Debian 的无头 Chromium 中画出的表格
    /// </summary>
    [Collection("Site")]
    public class BrowserTests
    {
        private readonly SiteFixture site;

        public BrowserTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void WebResourcesAnswer()
        {
            // Sorting the names makes the comparison independent of the order the assembly
            // attributes come back in.
            var registered = typeof(elreria.GridParam).Assembly.GetCustomAttributes(typeof(WebResourceAttribute), false)
                .Cast<WebResourceAttribute>().Select(a => a.WebResource).OrderBy(n => n);
            Assert.Equal(new[] { "elreria.grid.css", "elreria.images.next.gif", "elreria.js.datagrid.js", "elreria.js.jquery.js" }, registered);

            string html = site.Get("Default.aspx", new CookieContainer());
            // HtmlDecode turns "&amp;" in the attribute back into "&", so the query string is
            // requested as the server wrote it.
            var links = Regex.Matches(html, "(?:src|href)=\"(/WebResource.axd[^\"]*)\"").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
            // Three links: two scripts and one stylesheet. The gif is registered but is not linked
            // from the page.
            Assert.Equal(3, links.Count);
            foreach (string link in links)
            {
                // GetResponse throws a WebException on an error status, so a broken resource fails
                // here before the status assertion.
                using (var response = (HttpWebResponse)site.Request(link, new CookieContainer()).GetResponse())
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Matches("^(text/javascript|text/css|image/)", response.ContentType);
                }
            }
        }

        [Fact]
        public void ChromiumShowsTheFirstPage()
        {
            // A new temporary profile per run keeps Chromium from reusing state; it is deleted
            // once the process ends.
            string profile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The virtual time budget lets the page's scripts and the grid's data request finish
            // before --dump-dom prints the resulting DOM to standard output.
            var info = new ProcessStartInfo("/usr/bin/chromium",
                "--headless --no-sandbox --disable-gpu --no-first-run --disable-background-networking --disable-component-update --disable-sync"
                + " --user-data-dir=" + profile + " --virtual-time-budget=15000 --dump-dom " + site.BaseUrl + "Default.aspx")
            { UseShellExecute = false, RedirectStandardOutput = true };
            string dom;
            using (Process chromium = Process.Start(info))
            {
                // Standard output is drained before WaitForExit, so a full pipe cannot block
                // Chromium while the test waits for it.
                dom = chromium.StandardOutput.ReadToEnd();
                chromium.WaitForExit();
            }
            Directory.Delete(profile, true);

            // With rp 10 the first page holds row1 to row10, so row11 must not be present.
            for (int id = 1; id <= 10; id++)
                Assert.Contains("<tr id=\"row" + id + "\">", dom);
            Assert.DoesNotContain("id=\"row11\"", dom);
            Assert.Matches("id=\"zlddFtitle\"[^>]*>flexGrid 的表头示例", dom);
            Assert.Contains("<a href=\"http://www.baidu.com/s?CDUMsg_ID=1\">添加</a>", dom);
            Assert.Contains("<a href=\"http://g.cn/?CDUMsg_ID=1\">修改</a>", dom);
        }
    }
}
