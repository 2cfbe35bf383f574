using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>A designed element (flow, rule, report, page...) as stored: its name and where its history lies.</summary>
    [DataContract]
    public class ElementRegistration
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public ElementType ElementType { get; set; }
        [DataMember] public string HistoryFolderID { get; set; }
    }
}
