/*
 * Starts the web site once for all tests in the "Site" collection and stops it when they finish.
 * The constructor picks two free loopback ports, runs start.sh with the HTTP port as its argument
 * and the FastCGI port in FCGI_PORT, and then polls Default.aspx until it answers. Get and Post
 * build on Request and Read, joining the path to BaseUrl and using the caller's cookie container,
 * so a test that passes the same container keeps one session.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Every class marked [Collection("Site")] receives this single SiteFixture instance, so the
    /// site starts once rather than once per class.
    /// </summary>
    [Xunit.CollectionDefinition("Site")]
    public class SiteCollection : Xunit.ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>
    /// 以 start.sh 在空闲的回环端口上启动站点(nginx + fastcgi-mono-server4),测试结束后停掉
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string BaseUrl;
        private readonly Process process;

        public SiteFixture()
        {
            int port = FreePort(), fcgiPort = FreePort();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            var info = new ProcessStartInfo("bash", "start.sh " + port) { WorkingDirectory = Root, UseShellExecute = false };
            info.EnvironmentVariables["FCGI_PORT"] = fcgiPort.ToString();
            process = Process.Start(info);
            // Polls every 500 ms for up to three minutes. A WebException is ignored only while
            // time remains and start.sh is still running; any other failure, or a timeout, stops
            // the site and rethrows.
            for (DateTime end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(500))
            {
                try { Get("Default.aspx", new CookieContainer()); return; }
                catch (WebException) when (DateTime.Now < end && !process.HasExited) { }
                catch { Dispose(); throw; }
            }
        }

        public string Get(string path, CookieContainer cookies)
        {
            return Read(Request(path, cookies));
        }

        /// <summary>按给定顺序 POST 表单字段:键,值,键,值...</summary>
        public string Post(string path, CookieContainer cookies, params string[] fields)
        {
            var body = new StringBuilder();
            // Fields alternate key and value. Each pair is escaped with Uri.EscapeDataString and
            // pairs are joined with "&", e.g. ("a","x y","b","1") gives "a=x%20y&b=1".
            for (int i = 0; i < fields.Length; i += 2)
                body.Append(i == 0 ? "" : "&").Append(Uri.EscapeDataString(fields[i])).Append('=').Append(Uri.EscapeDataString(fields[i + 1]));
            HttpWebRequest request = Request(path, cookies);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
            using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            return Read(request);
        }

        public HttpWebRequest Request(string path, CookieContainer cookies)
        {
            // BaseUrl ends with "/", so the leading slash is trimmed: "/WebResource.axd?..." and
            // "Default.aspx" both join without a double slash.
            var request = (HttpWebRequest)WebRequest.Create(BaseUrl + path.TrimStart('/'));
            request.CookieContainer = cookies;
            return request;
        }

        private static string Read(HttpWebRequest request)
        {
            // The body is decoded as UTF-8 whatever charset the response declares, so Chinese text
            // compares correctly.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static int FreePort()
        {
            // Port 0 lets the operating system choose an unused loopback port. It is read back,
            // and the listener is stopped so the site can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRoot()
        {
            // Walks up from the test binaries' directory, one parent at a time, until it reaches
            // the directory holding start.sh.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public void Dispose()
        {
            // SIGTERM 让 start.sh 停掉 nginx 与 fastcgi-mono-server4
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            process.WaitForExit(30000);
        }
    }
}
