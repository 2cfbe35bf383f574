/*
 * Warms up the HTML portal after boot by requesting three portal pages on a separate thread. The
 * worker gets or creates a session for the system account and builds each URL from PortalBaseUrl,
 * that session and the default instance name. It calls the URLs in order with HTTP GET, discards
 * the bodies, then logs the session out. Any exception stops the sequence at that point and is
 * logged as a warning rather than raised, so boot is not failed by the portal calls.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using TorveNor.ServiceLayer;
using TorveNor;
using TorveNor.ServiceLayer.Services.Session;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Initializes the HTML Portal in the background
    /// </summary>
    public class InitializeHtmlPortal : IBootInitializable
    {
        public void Initialize()
        {
            // Initialize returns right after starting the thread, so boot does not wait for the
            // portal; the thread is not marked as background.
            Thread initPortalThread = new Thread(new ThreadStart(IntializePortal));
            initPortalThread.Start();
        }

        private void IntializePortal()
        {
            try
            {
                string session = SessionService.GetInstance().GetOrCreateSessionForAccount("SYSTEM ACCOUNT");
                string htmlEnvironmentsUrl = Settings.GetSettings().PortalBaseUrl;
                string htmlPortalUrl = $"{htmlEnvironmentsUrl}/HUI/?SessionId={session}&ForceFormat=1&InstanceName={Settings.GetSettings().DefaultInstanceName}&FolderId=SETTINGS_SYSTEM_FOLDER";
                MakePortalUrlCall(htmlPortalUrl);

                // Set the PortalSettings record. This will vitalize the portal name
                string htmlSetPortalName = $"{htmlEnvironmentsUrl}/HUI/action/runaction?SessionId={session}&ForceFormat=1&InstanceName={Settings.GetSettings().DefaultInstanceName}&actionUniqueId=E%7C!~%7CTorveNor.ServiceLayer.Services.Portal.PortalSettings__INSTANCE%7C!~%7CTorveNor.ServiceLayer.Services.Portal.PortalSettings%7C!~%7CEdit%7C!~%7C&entityId=TorveNor.ServiceLayer.Services.Portal.PortalSettings__INSTANCE&folderId=SETTINGS_SYSTEM_FOLDER";
                MakePortalUrlCall(htmlSetPortalName);

                string htmlSetDashboard = $"{htmlEnvironmentsUrl}/HUI/?SessionId={session}&ForceFormat=1&InstanceName={Settings.GetSettings().DefaultInstanceName}&FlowId=edd3e244-0d22-47db-ad74-1da715f9f825";
                MakePortalUrlCall(htmlSetDashboard);

                // Logout runs only when all three calls succeeded; any failure jumps straight to
                // the catch.
                SessionService.GetInstance().Logout(session);
            }
            catch (Exception e)
            {
                log.Warn("Cound not Initialize HTML Portal {0}", e.ToString());
            }
        }

        private static void MakePortalUrlCall(string htmlPortalUrl)
        {
            HttpWebRequest request = HttpWebRequest.CreateHttp(htmlPortalUrl);
            request.ServerCertificateValidationCallback += (sender, certificate, chain,
                                    sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None || (sender is HttpWebRequest && ((HttpWebRequest)sender).Address.IsLoopback);
            // 120000 ms is two minutes for each request.
            request.Timeout = 120000;
            // Each call gets a fresh cookie container, so cookies set by one page are not carried
            // to the next; the session ID is passed in the query string of every URL.
            request.CookieContainer = new CookieContainer();
            request.AllowAutoRedirect = true;
            // GetResponse throws a WebException on an error status or a timeout, which ends the
            // worker's sequence.
            using (WebResponse response = request.GetResponse())
            {
                var reader = new StreamReader(response.GetResponseStream());
                // The body is read to the end and not used.
                var resp = reader.ReadToEnd();
            }
        }

        public int Ordinal
        {
            get { return 20000; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]{InitializableHost.ControlHost, InitializableHost.ServiceHost};
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.Post;
            }
        }

        public string Name
        {
            get
            {
                return "Initialize Html Portal";
            }
        }


        private Log log = new Log(typeof(InitializeHtmlPortal));
    }
}
