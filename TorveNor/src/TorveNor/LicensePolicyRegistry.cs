namespace TorveNor
{
    /// <summary>
    /// Holds the license policy the server loaded at boot. A policy is any object with
    /// OnStart(), OnUserLogin(string), OnModuleInstall(string, string) and IsAllowed(string).
    /// </summary>
    public static class LicensePolicyRegistry
    {
        private static object policy;
        private static readonly Log log = new Log("Licensing");

        public static void SetLicensePolicy(object licensePolicy)
        {
            log.LogDebug(null, "license policy set: " + licensePolicy.GetType().FullName);
            policy = licensePolicy;
            ((dynamic)policy).OnStart();
        }

        public static dynamic GetLicensePolicy()
        {
            return policy;
        }
    }
}
