using System;

namespace TorveNor.ServiceLayer.Services.ExecutionService.Context
{
    /// <summary>
    /// The policy in force when the license plugin is not signed: the server starts, but most actions are prevented.
    /// </summary>
    public class UnsignedLicensePolicyLoadedPolicy
    {
        private readonly Log log = new Log("Licensing");

        public void OnStart() => log.LogWarn(null, "The license plugin is not signed: most actions will be prevented.");
        public bool IsAllowed(string action) => false;
        public void OnUserLogin(string userName) => throw new UnauthorizedAccessException("Unsigned license plugin: user " + userName + " cannot log in.");
        public void OnModuleInstall(string moduleName, string path) => throw new UnauthorizedAccessException("Unsigned license plugin: module " + moduleName + " cannot be installed.");
    }
}
