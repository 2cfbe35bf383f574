/*
 * Gives a server host a registered server record at boot. With no server name in settings, it asks
 * ServersService to register a new server, stores the returned name in settings and saves them.
 * With a name present that the service does not know, it registers a Server under that existing
 * name. With a known name it does nothing.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using static TorveNor.ServiceLayer.Settings;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;

namespace RenroNix
{
    public class EnsureServerIsRegistered : IBootInitializable
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            if(string.IsNullOrEmpty(GetSettings().ServerName))
            {
                log.LogDebug("registering new server");
                // The returned name is written into settings and then saved on 196, so a later
                // boot finds a name and takes the existence check instead of registering another
                // new server.
                GetSettings().ServerName = ServersService.Instance.RegisterNewServer(UserContextHolder.GetCurrent());
                log.LogDebug("new server '{0}' registered", GetSettings().ServerName);
                SaveSettings();
            }
            else if(!ServersService.Instance.Exists(UserContextHolder.GetCurrent(), GetSettings().ServerName))
            {
                log.LogDebug("registering server '{0}'", GetSettings().ServerName);
                // Settings are not saved in this branch because the name is unchanged; only the
                // server record is recreated.
                ServersService.Instance.RegisterServer(UserContextHolder.GetCurrent(), new Server()
                {
                    ServerName = GetSettings().ServerName
                });
            }
        }

        public int Ordinal => 540;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServerHost
                };
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.All;
            }
        }

        public string Name => "Ensure Server is Registered";
    }
}
