/*
 * Registers native data types at boot. It first creates or updates the common native types,
 * depending on whether a record for System.String exists. It then rescans the assembly that holds
 * Account when KnownTypesSourceHelper reports a change. Finally it walks each folder under
 * .\Modules and registers the type names listed in its ServiceClientDlls\Module.DataTypes file.
 * Each scanned source is recorded with KnownTypesSourceHelper.UpdateSource after it is processed.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;
using TorveNor.Design.Flow;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.Service;

namespace RenroNix
{
    public class RegisterNativesTypes : IBootInitializable
    {
        /// <summary>
        /// Fully qualified Log type, logging under the same BootInitialization category as the
        /// other steps.
        /// </summary>
        private TorveNor.Log log = new TorveNor.Log("BootInitialization");

        public void Initialize()
        {
            ORM<NativeDataType> nativeTypesOrm = new ORM<NativeDataType>();
            // The full name of string serves as a marker record. Absent means the common types are
            // created, present means they are updated.
            if (!nativeTypesOrm.Exists(typeof(string).FullName, false, true))
            {
                log.LogDebug(null, "creating common natives types");
                SystemFolders.CreateCommonNativesTypes();
            }
            else
            {
                log.LogDebug(null, "updating common natives types");
                SystemFolders.UpdateCommonNativesTypes();
            }

            // Account's assembly is tracked under the source name TorveNor.dll. It is scanned and
            // then recorded only when NeedsUpdate reports that source changed.
            if (KnownTypesSourceHelper.NeedsUpdate("TorveNor.dll", typeof(Account).Assembly))
            {
                log.LogDebug(null, "TorveNor.dll will be searched for known types");
                TorveNor.Utilities.TypeUtilities.UpdateNativeTypesInAssembly(typeof(Account).Assembly);
                KnownTypesSourceHelper.UpdateSource("TorveNor.dll", typeof(Account).Assembly);
            }

            // The Modules path is relative, so it resolves against the process's current
            // directory, not the application base directory.
            foreach (DirectoryInfo dir in new DirectoryInfo(".\\Modules").GetDirectories())
            {
                // For a module folder C:\App\Modules\Sales this is
                // C:\App\Modules\Sales\ServiceClientDlls\Module.DataTypes.
                string moduleFilename = Path.Combine(Path.Combine(dir.FullName, "ServiceClientDlls"), "Module.DataTypes");
                if (!File.Exists(moduleFilename))
                {
                    continue;
                }
                // The source key uses the folder name, so folder Sales gives
                // Sales/Module.DataTypes.
                string dataTypesSourceName = dir.Name + "/Module.DataTypes";             
                // Any pending module installation change forces every module file to be reread,
                // even if its own source reports no change.
                if (ServiceModuleInstallation.HasAnyChanges || KnownTypesSourceHelper.NeedsUpdate(dataTypesSourceName, moduleFilename))
                {
                    log.LogDebug(null, "registering types from '{0}'", moduleFilename);
                    // Each line is taken as one type's full name.
                    string[] lineData = File.ReadAllLines(moduleFilename);
                    foreach (string moduleText in lineData)
                    {
                        // A line with any character above 255 is skipped before the type lookup.
                        bool strangeModuleTypeNameFound = moduleText.ToCharArray().Any(c => c > byte.MaxValue);
                        if (strangeModuleTypeNameFound)
                        {
                            continue;
                        }
                        // Names that do not resolve to a type are skipped without logging.
                        Type moduleType = TypeUtilities.FindTypeByFullName(moduleText, true);
                        if (moduleType != null)
                        {
                            // Whether the type carries DataContractAttribute is passed along when
                            // the name is registered.
                            bool isDataContract = moduleType.GetCustomAttribute<DataContractAttribute>() != null;
                            TypeUtilities.RegisterNativeType(moduleText, isDataContract);
                        }
                    }
                    // Runs once the whole file has been read, including lines that were skipped.
                    KnownTypesSourceHelper.UpdateSource(dataTypesSourceName, moduleFilename);
                }
            }
        }

        public int Ordinal
        {
            get { return 2000; }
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
            get { return "Register Native Types"; }
        }
    }
}
