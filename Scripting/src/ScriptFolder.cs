/*
 * Behavior for the system folder that holds script entities. Its action list keeps the proposed
 * management actions and adds one for creating a script. Initialize makes sure the folder exists
 * under a fixed id: it creates the folder beneath the integrations folder on first run, and moves
 * it back there if it has been placed elsewhere.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Scripting
{
    public class ScriptFolder : DefaultFolderBehavior, ISystemFolderBehavior
    {
        static string FOLDER_ID = "SCRIPTS_FOLDER_ID";

        public ScriptFolder() { }



        public override BaseActionType[] GetFolderActions(Folder folder, BaseActionType[] proposedActions, EntityActionType[] types)
        {
            List<BaseActionType> types2 = new List<BaseActionType>();
            // Only actions in the Manage category survive; all other proposed actions are dropped.
            types2.AddRange(proposedActions.Where(a => a.Category == "Manage"));

            types2.Add(new AddEntityAction(typeof(ScriptStorage), "Add Script", "", "Add Script"));
            
            return types2.ToArray();
        }


        public void Initialize()
        {
            TorveNor.Data.ORMapper.ORM<Folder> orm = new TorveNor.Data.ORMapper.ORM<Folder>();
            Folder folder = orm.Fetch(FOLDER_ID);
            if (folder == null)
            {
                folder = new Folder();
                folder.FolderID = FOLDER_ID;
                folder.EntityName = "Code Scripts";
                folder.EntityFolderID = "INTEGRATIONS FOLDER";
                // Storing this class's full name ties the folder back to this behavior.
                folder.FolderBehaviorType = typeof(ScriptFolder).FullName;

                FolderService.Instance.Save(new SystemUserContext(), folder);
            }
            else if (folder.EntityFolderID != "INTEGRATIONS FOLDER")
            {
                folder.EntityFolderID = "INTEGRATIONS FOLDER";
                orm.Store(folder);
            }

        }
    }
}
