using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>An entity's description with the actions the user may run on it, and their headers.</summary>
    [DataContract]
    public class EntityDescriptionAndActions
    {
        [DataMember] public string Description { get; set; }
        [DataMember] public BaseActionType[] Actions { get; set; }
        [DataMember] public ActionHeader[] ActionHeaders { get; set; }
    }
}
