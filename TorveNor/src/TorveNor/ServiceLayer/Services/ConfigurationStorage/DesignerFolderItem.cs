using System;
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>An element of a designer folder as the folder view shows it: its kinds, picture and dates.</summary>
    [DataContract]
    public class DesignerFolderItem
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>The names of the element's kinds (its ElementType first).</summary>
        [DataMember] public string[] ElementType { get; set; }
        [DataMember] public string DisplayType { get; set; }
        [DataMember] public bool HasThumbnail { get; set; }
        [DataMember] public string[] Tags { get; set; }
        [DataMember] public DateTime CreatedOn { get; set; }
        [DataMember] public DateTime ModifiedOn { get; set; }
    }
}
