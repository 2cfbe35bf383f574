using System;

namespace TorveNor.ServiceLayer.Services.ExecutionService.Context
{
    /// <summary>
    /// The policy in force when no license plugin was loaded (not the restrictive one of an unsigned plugin): a module
    /// install goes on, logged; nothing else that needs a license is allowed.
    /// </summary>
    public class DefaultLicensePolicy
    {
        private readonly Log log = new Log("Licensing");

        public void OnStart() => log.LogWarn(null, "No license loaded: licensed actions are not allowed.");
        public bool IsAllowed(string action) => false;
        public void OnUserLogin(string userName) => throw new UnauthorizedAccessException("No license loaded: user " + userName + " cannot log in.");
        public void OnModuleInstall(string moduleName, string path) => log.LogWarn(null, "No license loaded: module {0} installed from {1}.", moduleName, path);
    }
}
