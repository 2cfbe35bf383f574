/*
 * Loads every ServiceRegistration record and passes them in one call to
 * ServicesHelper.HostServices, on service, application and server hosts in every phase. A failure
 * while fetching and a failure while hosting are each logged and rethrown wrapped, with separate
 * messages that tell the two cases apart.
 */
using System;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace RenroNix
{
    public class HostInstalledServices : IBootInitializable
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            ServiceRegistration[] regs;
            try
            {
                var orm = new ORM<ServiceRegistration>();
                // The records are requested by the "created_on_date" column, so HostServices
                // receives them in the order Fetch returns for that column.
                regs = orm.Fetch(-1, "created_on_date");
            }
            catch(Exception e)
            {
                log.LogError(e, "error fetching all ServicesRegistration entities");
                throw new Exception("error fetching all ServicesRegistration entities", e);
            }

            // A null or empty result skips hosting without error.
            if(regs != null && regs.Length > 0)
            {
                try
                {
                    ServicesHelper.HostServices(regs);
                }
                catch(Exception e)
                {
                    log.LogError(e, "error hosting services");
                    // The original exception is kept as inner exception so its detail survives the
                    // wrapping.
                    throw new Exception("error hosting services", e);
                }
            }
        }

        public int Ordinal => 2400;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost, InitializableHost.ApplicationHost, InitializableHost.ServerHost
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

        public string Name => "Host Installed Services";
    }
}
