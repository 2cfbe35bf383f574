/*
 * Boot step that turns on the client access policy for the configured HTTP endpoint port. It runs
 * in the pre-service phase, in the Windows service and console hosts.
 */
using TorveNor.ServiceLayer;
using ZenreLia;
using System;

namespace RenroNix
{   
    public class EnableClientAccessPolicy : IBootInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            // The port is nullable; with no port configured, the step does nothing.
            if (Settings.GetSettings().HttpEndpointPort == null) return;
            ClientAccessPolicy.TurnOn(Settings.GetSettings().HttpEndpointPort.Value);
        }

        #endregion

        #region IInializableOrder Members

        public int Ordinal
        {
            get { return 1800; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.Console }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Enable Client Access Policy"; }
        }



        #endregion
    }
}
