using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using TorveNor.ServiceLayer;
using Xunit;

namespace Tests.Portal
{
    /// <summary>
    /// The portal as it runs: the stand-in ASP.NET host (stubs/AspNetHost) serving 007_ZalvoVia in a process of its own,
    /// its settings pointing at this test's server (the core services of the "Server" collection, and the server
    /// configuration service opened here in a domain of its own). Needs the local PostgreSQL of scripts/start-db.sh.
    /// </summary>
    [Collection("Server")]
    public partial class RunningPortalTests
    {
        static readonly string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../"));

        /// <summary>Apart from the test class, whose static members would be made again in the service's domain.</summary>
        static class ConfigurationService
        {
            internal static void Open()
            {
                Settings.GetSettings().ServerConfigurationPort = (int)AppDomain.CurrentDomain.GetData("port");
                Settings.GetSettings().HttpEndpointPort = (int)AppDomain.CurrentDomain.GetData("http");
                new RenroNix.StartupServerConfigurationService().Initialize();
            }
        }

        /// <summary>The portal's folder (its files linked, its own settings naming the configuration service's port) served on a free port.</summary>
        static Process StartPortal(int configurationPort, out int port, out string dir)
        {
            dir = Path.Combine(Path.GetTempPath(), "rnx-portal-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Instances", Settings.GetSettings().DefaultInstanceName, "KnownTypes"));
            Directory.CreateDirectory(Path.Combine(dir, "ThemeData"));
            foreach (string name in new[] { "Web.config", "Global.asax", "Views", "Areas", "bin" })
                Process.Start("ln", string.Format("-s \"{0}\" \"{1}\"", Path.Combine(root, "007_ZalvoVia", name), Path.Combine(dir, name))).WaitForExit();
            string settings = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml"));
            File.WriteAllText(Path.Combine(dir, "Settings.xml"), Regex.Replace(settings, "<ServerConfigurationPort>\\d*</ServerConfigurationPort>",
                "<ServerConfigurationPort>" + configurationPort + "</ServerConfigurationPort>"));

            port = Tests.Server.HostJobsTests.FreePort();
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}", Path.Combine(root, "stubs/AspNetHost/bin/Debug/AspNetHost.exe"), dir, port))
                { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process host = Process.Start(start);
            Assert.StartsWith("Serving", host.StandardOutput.ReadLine());
            return host;
        }

        /// <summary>The host stopped, its folder removed (rm, which leaves the linked folders alone).</summary>
        static void Stop(Process portal, string dir)
        {
            portal.Kill();
            portal.WaitForExit();
            Process.Start("rm", string.Format("-rf \"{0}\"", dir)).WaitForExit();
        }

        static HttpWebResponse Get(int port, string path, CookieContainer cookies)
        {
            HttpWebRequest request = WebRequest.CreateHttp(string.Format("http://127.0.0.1:{0}{1}", port, path));
            request.CookieContainer = cookies;
            request.AllowAutoRedirect = false;
            request.Timeout = 180000;
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                return (HttpWebResponse)e.Response;
            }
        }

        static string Body(HttpWebResponse response)
        {
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void UserLogsInAndHomeServesTheShell()
        {
            int configurationPort = Tests.Server.HostJobsTests.FreePort();
            AppDomain domain = AppDomain.CreateDomain("RunningPortal", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("port", configurationPort);
            domain.SetData("http", Settings.GetSettings().HttpEndpointPort.Value);
            domain.DoCallBack(ConfigurationService.Open);
            int port;
            string dir;
            Process portal = StartPortal(configurationPort, out port, out dir);
            try
            {
                CookieContainer cookies = new CookieContainer();
                // The application's start finds the KnownTypes folder from the first request's path, which must lie below the root.
                HttpWebResponse login = Get(port, "/Home/Index?UserId=admin@localhost&Password=admin", cookies);
                Assert.Equal(HttpStatusCode.OK, login.StatusCode);
                Assert.NotNull(cookies.GetCookies(login.ResponseUri)[".MONOAUTH"]);
                Body(login);

                string shell = Body(Get(port, "/Home/Index", cookies));
                Assert.Contains("<span class=\"user\">admin@localhost</span>", shell);
                Assert.Contains("<h1>My Home</h1>", shell);
                Assert.Contains("<a href=\"/Path/Public\">Public</a>", shell);

                HttpWebResponse refused = Get(port, "/Home/Index?UserId=admin@localhost&Password=wrong", new CookieContainer());
                Assert.Equal(HttpStatusCode.Found, refused.StatusCode);
                Assert.StartsWith("/Login.html", refused.Headers["Location"]);
            }
            finally
            {
                Stop(portal, dir);
            }
        }

        [Fact]
        public void StartWithTheServerUnreachableReportsItDown()
        {
            int port;
            string dir;
            Process portal = StartPortal(Tests.Server.HostJobsTests.FreePort(), out port, out dir);
            try
            {
                HttpWebResponse response = Get(port, "/Home/Index", new CookieContainer());
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains("local decisions server is down", Body(response));
            }
            finally
            {
                Stop(portal, dir);
            }
        }
    }
}
