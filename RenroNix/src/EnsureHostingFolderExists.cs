/*
 * Ensures two folder records exist at boot on server hosts. Each is stored only when
 * ORM<Folder>.Exists reports its key absent, so repeated boots add nothing. "HOSTING FOLDER" is
 * created under "SYSTEM FOLDER". "SERVERS FOLDER" passes "HOSTING FOLDER" as its third argument,
 * so the hosting folder is handled first. Each record stores the full type name of a utility class
 * as its folder behavior.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;

namespace RenroNix
{
    public class EnsureHostingFolderExists : IBootInitializable
    {
        public void Initialize()
        {
            ORM<Folder> folderORM = new ORM<Folder>();

            if(!folderORM.Exists("HOSTING FOLDER"))
            {
                folderORM.Store(new Folder("HOSTING FOLDER", "Hosting", "SYSTEM FOLDER") 
                { 
                    FolderBehaviorType = typeof(TorveNor.ServiceLayer.Utilities.HostingFolder).FullName,
                    EntityDescription = "Contains hosting data"
                });
            }

            // Checked independently of the first folder, so a missing servers folder is still
            // added when the hosting folder already exists.
            if(!folderORM.Exists("SERVERS FOLDER"))
            {
                folderORM.Store(new Folder("SERVERS FOLDER", "Servers", "HOSTING FOLDER") 
                { 
                    FolderBehaviorType = typeof(TorveNor.ServiceLayer.Utilities.ServerFolder).FullName,
                    EntityDescription = "Contains Servers"
                });
            }
        }

        public int Ordinal => 520;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServerHost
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

        public string Name => "Ensure Hosting Folder Exists";
    }
}
