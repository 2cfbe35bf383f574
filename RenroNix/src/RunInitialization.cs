/*
 * Applies pending install scripts. It asks InitializationHelper for new scripts and returns early
 * when there are none. Otherwise it turns Initialization Mode on to get a session id, executes
 * each script with that id and stores it through the ORM right after it succeeds, then turns the
 * mode off. Every failure is logged, then rethrown wrapped in a new Exception with the same
 * message, so boot sees the error.
 */
using System;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{
    public class RunInitialization : IBootInitializable
    {
        private Log log = new Log("BootInitialization");

        public void Initialize()
        {
            log.LogDebug(null, "looking for new scripts");
            InstallScript[] newScripts;
            try
            {
                // Only scripts InitializationHelper reports as new are returned. How they are
                // selected is left to that helper.
                newScripts = InitializationHelper.GetNewScripts();
            }
            catch (Exception ex)
            {
                log.LogError(null, ex, "error looking for new scripts");
                // The original exception stays available as InnerException under a step-specific
                // message.
                throw new Exception("error looking for new scripts", ex);
            }
            // A null or empty result skips the whole session, so Initialization Mode is never
            // turned on.
            if (newScripts == null || newScripts.Length == 0)
            {
                //no scripts to run
                return;
            }
            log.LogDebug(null, "turning Initialization Mode on");
            string sessionId;
            try
            {
                sessionId = InitializationHelper.TurnOn();
            }
            catch (Exception ex)
            {
                log.LogError(null, ex, "error turning Initialization Mode on");
                throw new Exception("error turning Initialization Mode on", ex);
            }
            // A null id counts as failure, because each ExecuteScript and the TurnOff call receive
            // it.
            if (sessionId == null)
            {
                log.LogError(null, "sessionId returned by InitializationHelper.TurnOn is null");
                throw new Exception("null sessionId gotten when turning on initialization");
            }
            log.LogDebug(null, "Initialization session id = '{0}'", sessionId);
            // One ORM instance is reused to store every script in the loop.
            var ormodb = new ORM<InstallScript>();
            foreach (InstallScript eachScript in newScripts)
            {
                log.LogDebug(null, "installing script #{0}", eachScript.Order);
                try
                {
                    // Scripts run in array order. A failure stops the loop, so later scripts
                    // neither run nor get stored, and TurnOff is not reached.
                    InitializationHelper.ExecuteScript(eachScript, sessionId);
                }
                catch (Exception ex)
                {
                    log.LogError(null, ex, string.Format("error running install script #{0} with sessionid = '{1}'", eachScript.Order, sessionId));
                    throw new Exception(string.Format("error running install script #{0} with sessionid = '{1}'", eachScript.Order, sessionId), ex);
                }
                log.LogDebug(null, "script #{0} was successfully installed. saving it down...", eachScript.Order);
                try
                {
                    // Each script is stored right after it succeeds. If script 3 of 5 fails,
                    // scripts 1 and 2 have already been stored.
                    ormodb.Store(eachScript);
                }
                catch (Exception ex)
                {
                    log.LogError(null, ex, string.Format("error saving script #{0} down", eachScript.Order));
                    throw new Exception(string.Format("error saving script #{0} down", eachScript.Order), ex);
                }
            }
            log.LogDebug(null, "turning Initialization Mode off");
            try
            {
                // Reached only after every script has run and been stored, and it uses the same
                // session id.
                InitializationHelper.TurnOff(sessionId);
            }
            catch (Exception ex)
            {
                log.LogError(null, ex, "error turning Initialization Mode off");
                throw new Exception("error turning Initialization Mode off", ex);
            }
        }

        public int Ordinal
        {
            // Ordinal 900, right after RegisterServiceLoader's 800.
            get { return 900; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.Instance,
                    InitializableHost.Designer
                };

            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Run Initialization"; }
        }
    }
}
