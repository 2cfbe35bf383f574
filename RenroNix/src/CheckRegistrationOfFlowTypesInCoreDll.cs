/*
 * Boot step that re-registers the flow types of the core ORM assembly when its file differs from
 * what was recorded at the last registration. It looks up the stored imported-resource record for
 * the assembly's folder and file name and compares it with the current file. On a mismatch or a
 * missing record, it registers the assembly and replaces the record with one built from the
 * current file, so an unchanged file is skipped on later boots.
 */
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using System;
using System.IO;

namespace RenroNix
{
    public class CheckRegistrationOfFlowTypesInCoreDll : IBootInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            // check if the core dll has changed ==> reregister core orm assembly.
            string corePath = typeof(TorveNor.Data.ORMapper.DynamicORM).Assembly.Location;
            string path = Path.GetDirectoryName(corePath);
            string fileName = Path.GetFileName(corePath);

            ImportedResourceData data = ImportedResources.GetImportedDataSourceForPathAndFileName(path, fileName);

            bool reregister = true;
            if (data != null)
            {
                // Without a stored record, reregister stays true, so the first boot always
                // registers.
                reregister = !data.Equals(new FileInfo(corePath));
            }
            if (reregister)
            {
                // register core orm assembly.
                TorveNor.Design.AutoRegisterElementHelper.Process(typeof(TorveNor.Data.ORMapper.DynamicORM).Assembly);
                // The old record is deleted before the new one is stored, leaving one record for
                // the folder and file name.
                ImportedResources.DeleteImportedResources(path, fileName);
                ImportedResourceData imt = ImportedResourceData.Create(new FileInfo(typeof(TorveNor.Data.ORMapper.DynamicORM).Assembly.Location));
                ImportedResources.StoreImportedDataResource(path, imt);
            }
        }

        public int Ordinal
        {
            get { return 200; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.IIS, InitializableHost.Console }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.Service; }
        }

        public string Name
        {
            get { return "Check Registration Of FlowTypes In Core Dll"; }
        }



        #endregion


    }
}
