using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The title and description a user gives an action run on several entities.</summary>
    [DataContract]
    public class TitleAndDescription
    {
        [DataMember] public string Title { get; set; }
        [DataMember] public string Description { get; set; }
    }
}
