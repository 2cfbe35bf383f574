using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>An action that runs on several selected entities at once (Name: its name), and the selected entities that offer it.</summary>
    [DataContract]
    public class GroupAction
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public BaseActionType Action { get; set; }
        [DataMember] public EntityTypeAndId[] Entities { get; set; }
    }
}
