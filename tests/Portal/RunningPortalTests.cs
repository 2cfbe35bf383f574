using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Assignments;
using Xunit;

namespace Tests.Portal
{
    /// <summary>
    /// The portal as it runs: the stand-in ASP.NET host (stubs/AspNetHost) serving ZalvoVia in a process of its own,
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

            /// <summary>Opened in a domain of its own on a free port, which is returned.</summary>
            internal static int OpenInDomain()
            {
                int port = Tests.Server.HostJobsTests.FreePort();
                AppDomain domain = AppDomain.CreateDomain("RunningPortal", null, AppDomain.CurrentDomain.SetupInformation);
                domain.SetData("port", port);
                domain.SetData("http", Settings.GetSettings().HttpEndpointPort.Value);
                domain.DoCallBack(Open);
                return port;
            }
        }

        /// <summary>The portal's folder (its files linked, its own settings naming the configuration service's port) served on a free port.</summary>
        static Process StartPortal(int configurationPort, out int port, out string dir)
        {
            dir = Path.Combine(Path.GetTempPath(), "rnx-portal-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Instances", Settings.GetSettings().DefaultInstanceName, "KnownTypes"));
            Directory.CreateDirectory(Path.Combine(dir, "ThemeData"));
            foreach (string name in new[] { "Web.config", "Global.asax", "Views", "Areas", "bin" })
                Process.Start("ln", string.Format("-s \"{0}\" \"{1}\"", Path.Combine(root, "ZalvoVia", name), Path.Combine(dir, name))).WaitForExit();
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

        /// <summary>The portal started on the configuration service opened in a domain, the default administrator logged in: the test given its port and cookies.</summary>
        static void LoggedIn(Action<int, CookieContainer> test)
        {
            int port;
            string dir;
            Process portal = StartPortal(ConfigurationService.OpenInDomain(), out port, out dir);
            try
            {
                CookieContainer cookies = new CookieContainer();
                Body(Get(port, "/Home/Index", cookies, "UserId=admin@localhost&Password=admin"));
                test(port, cookies);
            }
            finally
            {
                Stop(portal, dir);
            }
        }

        /// <summary>The path got, or, given a form's fields (URL-encoded), posted them as a browser posts Login.html.</summary>
        static HttpWebResponse Get(int port, string path, CookieContainer cookies, string form = null)
        {
            HttpWebRequest request = WebRequest.CreateHttp(string.Format("http://127.0.0.1:{0}{1}", port, path));
            request.CookieContainer = cookies;
            request.AllowAutoRedirect = false;
            request.Timeout = 180000;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                    writer.Write(form);
            }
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
            int port;
            string dir;
            Process portal = StartPortal(ConfigurationService.OpenInDomain(), out port, out dir);
            try
            {
                CookieContainer cookies = new CookieContainer();
                // The application's start finds the KnownTypes folder from the first request's path, which must lie below the root.
                HttpWebResponse login = Get(port, "/Home/Index", cookies, "UserId=admin@localhost&Password=admin");
                Assert.Equal(HttpStatusCode.OK, login.StatusCode);
                Assert.NotNull(cookies.GetCookies(login.ResponseUri)[".MONOAUTH"]);
                Body(login);

                string shell = Body(Get(port, "/Home/Index", cookies));
                Assert.Contains("<span class=\"user\">admin@localhost</span>", shell);
                Assert.Contains("<h1>My Home</h1>", shell);
                Assert.Contains("<a href=\"/Path/Public\">Public</a>", shell);

                HttpWebResponse refused = Get(port, "/Home/Index", new CookieContainer(), "UserId=admin@localhost&Password=wrong");
                Assert.Equal(HttpStatusCode.Found, refused.StatusCode);
                Assert.StartsWith("/Login.html", refused.Headers["Location"]);

                // credentials in the URL (kept in logs, history and referrers) no longer log in
                HttpWebResponse inUrl = Get(port, "/Home/Index?UserId=admin@localhost&Password=admin", new CookieContainer());
                Assert.Equal(HttpStatusCode.Found, inUrl.StatusCode);
                Assert.StartsWith("/Login.html", inUrl.Headers["Location"]);
            }
            finally
            {
                Stop(portal, dir);
            }
        }

        /// <summary>The fields posted as the form surface's script posts them (multipart form data); the answer's text.</summary>
        static string Post(int port, string path, CookieContainer cookies, params string[] fields)
        {
            HttpWebRequest request = WebRequest.CreateHttp(string.Format("http://127.0.0.1:{0}{1}", port, path));
            request.CookieContainer = cookies;
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=b";
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            {
                for (int i = 0; i < fields.Length; i += 2)
                    writer.Write("--b\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n", fields[i], fields[i + 1]);
                writer.Write("--b--\r\n");
            }
            return Body((HttpWebResponse)request.GetResponse());
        }

        static string Field(string page, string name)
        {
            return Regex.Match(page, "name=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void RunsAStoredFlowAndItsAssignedFormTakesTheUsersInput()
        {
            LoggedIn((port, cookies) =>
            {
                string formId; Guid boxId;
                string flowId = FormTests.StoreFlow(out formId, out boxId, null, Settings.GetSettings().DefaultAccountEmailAddress);

                // Home's RunFlow shows the form step; its assignment shows the same form through Home's RunAssignment
                string tracking = Field(Body(Get(port, "/Home/RunFlow?FlowId=" + flowId + "&name=Ann", cookies)), "_flowTrackingId");
                string assignmentId = new ORM<Assignment>().Fetch(new WhereCondition[] { new FieldWhereCondition("flow_tracking_id", QueryMatchType.Equals, tracking) }, false, true).Single().AssignmentId;
                string page = Body(Get(port, "/Home/RunAssignment?assignmentId=" + assignmentId, cookies));
                Assert.Equal(tracking, Field(page, "_flowTrackingId"));

                string[] fields = new[] { "_formId", "_flowTrackingId", "_flowStepTrackingId", "_instanceId" }.SelectMany(n => new[] { n, Field(page, n) })
                    .Concat(new[] { "_outcomePath", "Submit", boxId.ToString() }).ToArray();
                Assert.Contains("\"IsFormSumbit\":false", Post(port, "/HtmlPage/Form/ContinueFlow", cookies, fields.Concat(new[] { "" }).ToArray()));
                string[] hello = fields.Concat(new[] { "Hello" }).ToArray();
                string accepted = Post(port, "/HtmlPage/Form/ContinueFlow", cookies, hello);
                Assert.Contains("\"IsFormSumbit\":true", accepted);
                // the refused submit's issues (at the box and at the Submit button) are gone once the box is filled
                Assert.Contains("\"CustomValidations\":{}", accepted);
                Assert.Contains("<dt>greeting</dt><dd>Hello</dd>", Post(port, "/HtmlPage/Form/ContinueFlow", cookies, hello));
            });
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
