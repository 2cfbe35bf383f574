using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Calls made by a program on the server's own machine (the portal's theme generation).
    /// </summary>
    [Serializable]
    public class LocalMachineUserContext : AbstractUserContext
    {
        public override string UserName => SystemUserContext.SYSTEM_USER_NAME;
    }
}
