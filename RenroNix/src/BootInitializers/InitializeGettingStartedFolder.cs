/*
 * Creates the Getting Started root node folder on an early boot if it does not already exist.
 * Initialize counts the system boot records, and only when there is at most one does it query
 * root_node_folder for the fixed folder ID. When that query returns nothing, it stores a new
 * enabled folder under the root node folder. On later boots the count check skips the query
 * entirely, so a folder deleted after that point is not recreated.
 */
using System;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.RootNodes;
using TorveNor;
using TorveNor.Data.ORMapper;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Ensures Root Node Folder for Getting
    /// started folder is created
    /// </summary>
    public class InitializeGettingStartedFolder : IBootInitializable
    {
		/// <summary>
		/// Serves as both the lookup key and the new folder's FolderID, so the lookup finds a
		/// folder stored by an earlier run.
		/// </summary>
		private const string GETTING_STARTED_FOLDER = "24e3657b-2fdf-11e9-bba1-08002714dd2e";

        public void Initialize()
        {
            ORM<SystemBootRecord> orm = new ORM<SystemBootRecord>();
            long count = orm.GetCount(false);

            // this should only create the root node the first the application runs, otherwise we are fine.
            if (count <= 1)
            {
                var findRootNodeSql = new SimpleSelectStatement(
                    "root_node_folder"
                , new AndWhereSet(
                    new FieldWhereCondition("folder_id", QueryMatchType.Equals, GETTING_STARTED_FOLDER)
                    { FieldConverter = new KeyFieldConverter() }
                ));

                ORM<RootNodeFolder> rootNodeFolderORM = new ORM<RootNodeFolder>();
                RootNodeFolder[] rootNodes = rootNodeFolderORM.Fetch(findRootNodeSql, false, false);
                // A null result and an empty array are both treated as no folder found.
                if (rootNodes == null || rootNodes.Length == 0)
                {
                    rootNodeFolderORM.Store(new RootNodeFolder()
                    {
                        FolderID = GETTING_STARTED_FOLDER,
                        IsEnabled = true,
                        EntityName = "Getting Started",
                        EntityFolderID = Constants.ROOT_NODE_FOLDER_ID,
                        OverrideName = "Getting Started",
                        FolderIndex = -100,
                        FolderPosition = FolderPosition.End
                    });
                }
            }
        }

        public int Ordinal
        {
            // Same ordinal and Post phase as InitializeHtmlPortal.
            get { return 20000; }
        }

        // The interface asks for it: the host, as InitializeHtmlPortal (whose log this step shares).
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.ControlHost, InitializableHost.ServiceHost };

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.Post;
            }
        }

        public string Name
        {
            get
            {
                return "Initialize Getting Started";
            }
        }


        private Log log = new Log(typeof(InitializeHtmlPortal));
    }
}
