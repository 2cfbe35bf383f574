/*
 * Upgrade step, tied to version 3.5.0.24348 through OnlyRunIfUpgradingFrom, that runs after boot
 * and database setup. It deletes each direct subfolder of the Json Data Structures system folder
 * whose folder entity array is empty. Every folder service call uses a fresh system user context.
 * If the parent path is not found, nothing is done.
 */
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using System;

namespace RenroNix.BootInitializers
{
    public class CleanupJSONDataStructureFolders : IBootInitializable, IInializableOrder, IInitializeUpgrade
    {
        public void Initialize()
        {
            Folder jsonStructureFolder = FolderService.Instance.GetFolderByPath(new SystemUserContext(), "System/Designers/Data Structures/Json Data Structures");

            if (jsonStructureFolder != null)
            {
                Folder[] subFolders = FolderService.Instance.GetSubFolders(new SystemUserContext(),jsonStructureFolder.FolderID);

                foreach(Folder f in subFolders)
                {
                    AbstractFolderEntity[] entities = f.AllFolderEntities;
                    // Only direct children of the parent folder are checked. Deeper levels are not
                    // walked.
                    if(ArrayUtilities.IsEmpty(entities))
                    {
                        // Deletion is by FolderID. Folders whose entity array has items stay in
                        // place.
                        FolderService.Instance.DeleteFolder(new SystemUserContext(), f.FolderID, false);
                    }
                }
            }
        }

        public int Ordinal => 1500;
        public InitializableHost[] Environments => new InitializableHost[] {InitializableHost.TownHouse, InitializableHost.InstanceService, InitializableHost.WebApplication};
        public InitializablePhase Phase => InitializablePhase.PostBootAndDatabase;
        public string Name => "Cleanup Old Json Datastructure Folders";
        public Version OnlyRunIfUpgradingFrom => new Version(3,5,0,24348);
    }
}
