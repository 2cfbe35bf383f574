using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Folder;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>How an entity picker opens: its title, root and current folder, the folders it shows and opens, what it hides.</summary>
    [DataContract]
    public class EntityPickerSettings
    {
        [DataMember] public string Title { get; set; }
        [DataMember] public string RootFolderId { get; set; }
        [DataMember] public string CurrentFolderId { get; set; }
        [DataMember] public string SessionId { get; set; }
        [DataMember] public string PickedEntityId { get; set; }
        [DataMember] public PickerFolders ShowFolders { get; set; }
        [DataMember] public PickerFolders ExpandFolders { get; set; }
        [DataMember] public PickerFolderVisibility FolderVisibility { get; set; }
        [DataMember] public PickerEntityVisibility EntityVisibility { get; set; }
        [DataMember] public BaseActionType[] Actions { get; set; }
        [DataMember] public SystemFolder RootSystemFolder { get; set; }
        [DataMember] public bool UseSystemFolderAsRoot { get; set; }

        /// <summary>A picker of entities of the type: the standard and special folders shown, under rootFolderId when given (else the read-only folders opened).</summary>
        public static EntityPickerSettings GetDefaultSettings(string entityTypeName, string rootFolderId, string title)
        {
            return new EntityPickerSettings()
            {
                Title = title ?? entityTypeName.Substring(entityTypeName.LastIndexOf('.') + 1),
                RootFolderId = rootFolderId,
                ShowFolders = PickerFolders.Standard | PickerFolders.Special,
                ExpandFolders = rootFolderId == null ? PickerFolders.ReadOnlyFolders : PickerFolders.None
            };
        }
    }
}
