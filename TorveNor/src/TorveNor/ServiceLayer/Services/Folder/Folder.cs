using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A folder of the instance; EntityFolderID is its parent (null for a root folder).</summary>
    [ORMEntity("folder")]
    [DataContract]
    public class Folder : AbstractFolderEntity
    {
        public Folder() { }

        public Folder(string folderId, string name, string parentFolderId)
        {
            FolderID = folderId;
            EntityName = name;
            EntityFolderID = parentFolderId;
        }

        [ORMPrimaryKeyField("folder_id")]
        [DataMember] public string FolderID { get; set; }

        /// <summary>Its names from the root down, joined by '/'.</summary>
        [ORMField("full_path")]
        [DataMember] public string FullPath { get; set; }

        [ORMField("folder_behavior_type")]
        [DataMember] public string FolderBehaviorType { get; set; }

        [ORMField("show_in_tree")]
        [DataMember] public bool ShowInTree { get; set; } = true;

        [ORMField("folder_type_name")]
        [DataMember] public string FolderTypeName { get; set; }

        [ORMField("created_by")]
        [DataMember] public string CreatedBy { get; set; }

        [ORMField("hidden")]
        [DataMember] public bool Hidden { get; set; }

        [ORMField("sub_menu_behavior")]
        [DataMember] public SubMenuBehavior SubMenuBehavior { get; set; }

        [ORMField("sub_menu_group_name")]
        [DataMember] public string SubMenuGroupName { get; set; }

        /// <summary>Its full path follows its parent's, however the folder is stored.</summary>
        public override void BeforeSave()
        {
            base.BeforeSave();
            Folder parent = EntityFolderID == null ? null : new ORM<Folder>().Fetch(EntityFolderID);
            FullPath = parent == null ? EntityName : parent.FullPath + "/" + EntityName;
        }

        /// <summary>Not stored: the folder service sets it when it hands the folder out.</summary>
        [DataMember] public bool HasSubFolders { get; set; }

        /// <summary>The stored entities filed in this folder (its sub folders among them), of every entity type whose table has entity_folder_id.</summary>
        public AbstractFolderEntity[] AllFolderEntities
        {
            get
            {
                List<AbstractFolderEntity> found = new List<AbstractFolderEntity>();
                foreach (Type type in TypeUtilities.FindAllPublicTypes(typeof(AbstractFolderEntity)))
                {
                    ORMTypeInfo info = ORMTypeInfo.Get(type, false);
                    if (info.Key == null || !info.Columns.Any(c => c.Name == "entity_folder_id")) continue;
                    found.AddRange(new DynamicORM().Fetch(type, new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, FolderID) }, false, true)
                        .Cast<AbstractFolderEntity>());
                }
                return found.ToArray();
            }
        }
    }
}
