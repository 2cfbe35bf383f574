/*
 * Starts a background thread that, for as long as the process runs, stamps this server's row in
 * the server table with the current time at a fixed interval. The server name and interval are
 * read from Settings once, when the thread is created. The user context captured on the calling
 * thread is handed to the loop. It is a desktop-only step in the boot initialization phase, with
 * ordinal 540.
 */
using System;
using System.Web;
using System.Threading;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using TorveNor.Data.ORMapper;

namespace RenroNix
{
    public class StartServerHeartBeating : IBootInitializable
    {
        private Log log = new Log("BootInitialization");

        #region IBootInitializable Members

        public void Initialize()
        {
            AbstractUserContext userContext = UserContextHolder.GetCurrent();
            Thread beater = new Thread(() => DoHeartBeat( userContext, Settings.GetSettings().ServerName, Settings.GetSettings().ServerHeartBeatIntervalInSeconds ));
            // As a background thread, the endless loop does not keep the process alive at
            // shutdown.
            beater.IsBackground = true;
            beater.Start();
        }

        private void DoHeartBeat( AbstractUserContext userContext, string serverName, int intervalInSeconds )
        {
            Log log = new Log(String.Format("Server", serverName));
            // A zero or negative setting falls back to 2, so a setting of 0 gives a sleep of 2 *
            // 1000 = 2000 ms between updates.
            intervalInSeconds = intervalInSeconds > 0 ? intervalInSeconds : 2;
            DynamicORM orm = new DynamicORM();
            while(true)
            {
                try
                {
                    UpdateStatement update = new UpdateStatement("server", new FieldSetValue("last_checkin_time", DateUtilities.Now()), new FieldWhereCondition("entity_name", QueryMatchType.Equals, serverName));
                    orm.RunUpdateQuery(update);
                }
                catch (Exception e)
                {
                    // Failures are only logged and the loop goes on, so one failed update does not
                    // stop later heartbeats.
                    log.LogError(null,e,"Error updating last_checkin_time");
                }
                Thread.Sleep(intervalInSeconds * 1000);
            }
        }

        public int Ordinal
        {
            get { return 540; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new[] { InitializableHost.DesktopInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BootInitialization; }
        }

        public string Name
        {
            get { return "Ensure Server is Registered"; }
        }

        #endregion
    }
}
