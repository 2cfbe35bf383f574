using System.Runtime.Serialization;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Folder;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>
    /// An action that lets the user pick an entity: the entity types it offers and how the picker opens.
    /// </summary>
    [DataContract]
    public abstract class BaseSelectEntityAction : BaseActionType
    {
        [DataMember] public EntityTypeInfo[] EntityTypeInfos { get; set; }
        [DataMember] public string[] TypeNames { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string RootFolderID { get; set; }
        [DataMember] public string SessionID { get; set; }
        [DataMember] public PickerFolders ShowFolders { get; set; }
        [DataMember] public PickerFolders ExpandFolders { get; set; }
        [DataMember] public BaseActionType[] Actions { get; set; }
        [DataMember] public PickerEntityVisibility EntityVisibility { get; set; }
        [DataMember] public PickerFolderVisibility FolderVisibility { get; set; }
    }
}
