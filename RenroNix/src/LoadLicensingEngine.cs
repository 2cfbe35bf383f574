/*
 * Picks the license policy at boot for the service host and designer. It looks for Licensing.dll
 * in the bin folder under the application base directory and checks the file's signature with
 * Verifier. If the check passes, the first exported concrete type that has the four policy methods
 * is created and handed to LicensePolicyRegistry. If the check fails,
 * UnsignedLicensePolicyLoadedPolicy is registered instead. When no policy was registered (no file,
 * no matching type, or an exception), the finally block installs DefaultLicensePolicy.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Torsanix;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ExecutionService.Context;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{
    public class LoadLicensingEngine : IBootInitializable
    {
        /// <summary>
        /// Logger shared under the BootInitialization category, the same category the other boot
        /// steps in this set use.
        /// </summary>
        private Log log = new Log("BootInitialization");

        public void Initialize()
        {
            LoadSignedAssembly();
        }

        private void LoadSignedAssembly()
        {
            // Set by either registration branch. The finally block reads it to decide whether the
            // default policy is still needed.
            bool licensingPolicyRegistered = false;
            try
            {
                log.LogDebug(null, "Checking for license assembly");
                // assemblies are in the bin folder
                string pluginLibraryPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin"), "Licensing.dll");
                log.LogDebug(null, "Loading Plugin from path" + pluginLibraryPath);
                // With no file, neither branch runs and the flag stays false, so the finally block
                // sets DefaultLicensePolicy.
                if (File.Exists(pluginLibraryPath))
                {
                    log.LogDebug(null, "Creating verifier and running test.");

                    // // Verify that the assembly is correct
                    Verifier verifier = new Verifier();
                    // The signature is checked on the file path before anything is loaded. Only a
                    // passing file reaches Assembly.LoadFrom.
                    var hasPluginPassed = verifier.IsAssemblySignedByTorsanix(pluginLibraryPath);
                    log.LogDebug(null, "Did license plugin pass? " + hasPluginPassed);

                    if (hasPluginPassed)
                    {
                        // Load the assembly
                        log.LogDebug(null, "Loading the License Plugin");
                        // Loads the same file that was just verified and enumerates only its
                        // public exported types.
                        var assembly = Assembly.LoadFrom(pluginLibraryPath);
                        foreach (Type eachType in assembly.GetExportedTypes())
                        {
                            // Activator can only build concrete classes, so interfaces and
                            // abstract types are skipped before the method check.
                            if (eachType != null && !eachType.IsInterface && !eachType.IsAbstract)
                            {
                                if (HasLicensePolicyMethods(eachType))
                                {
                                    // Needs a public parameterless constructor. If creation
                                    // throws, control goes to the catch, and the flag left false
                                    // makes the finally block register the default policy.
                                    object instance = Activator.CreateInstance(eachType);
                                    LicensePolicyRegistry.SetLicensePolicy(instance);
                                    licensingPolicyRegistered = true;
                                    // Only the first matching type is registered, and later
                                    // matches are ignored. If no type matches, the loop ends with
                                    // the flag still false.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The message says the host still starts in this case. What gets
                        // restricted is decided by the registered unsigned-plugin policy.
                        log.LogWarn(null, "An unsigned license plugin exists, SHM will start, but most actions will be prevented.");
                        // This counts as a registered policy, so the finally block does not
                        // replace it with the default.
                        LicensePolicyRegistry.SetLicensePolicy(new UnsignedLicensePolicyLoadedPolicy());
                        licensingPolicyRegistered = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged as fatal but not rethrown, so boot continues and the finally block
                // supplies the fallback policy.
                log.LogFatal(null, "An error occured configuring the license plugin" , ex);
            }
            finally
            {
                // Runs after success, after a failed check and after an exception. Exactly one
                // fallback registration happens, and only when nothing else registered a policy.
                if (!licensingPolicyRegistered)
                {
                    log.LogWarn(null,"No policy registered, setting Default License Policy.");
                    LicensePolicyRegistry.SetLicensePolicy(new DefaultLicensePolicy());
                }
            }
        }

        /// <summary>
        /// Shape check rather than an interface check. The type needs public methods named OnStart
        /// (any parameters), OnUserLogin(string), OnModuleInstall(string, string) and
        /// IsAllowed(string). Return types are not compared.
        /// </summary>
        bool HasLicensePolicyMethods(Type eachType)
        {
            return eachType.GetMethod("OnStart") != null &&
                   eachType.GetMethod("OnUserLogin", new Type[] { typeof(string) }) != null &&
                   eachType.GetMethod("OnModuleInstall", new Type[] { typeof(string), typeof(string) }) != null &&
                   eachType.GetMethod("IsAllowed", new Type[] { typeof(string) }) != null;
        }

        /// <summary>
        /// Zero is the lowest Ordinal among the boot steps in this set.
        /// </summary>
        public int Ordinal
        {
            get { return 0; }
        }

        /// <summary>
        /// Listed for the service host and designer only, not for instances or the service host
        /// manager.
        /// </summary>
        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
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
            get { return "Load Licening"; }
        }
    }
}
