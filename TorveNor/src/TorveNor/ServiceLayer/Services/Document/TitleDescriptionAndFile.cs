/*
 * Carries what AddDocument needs to create a document: Title becomes its EntityName, Description
 * its EntityDescription, and File supplies the file name and bytes.
 */
using System.Runtime.Serialization;
using TorveNor.Data.DataTypes;

namespace TorveNor.ServiceLayer.Services.Document
{
    [DataContract]
    public class TitleDescriptionAndFile
    {
        [DataMember] public string Title { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public FileData File { get; set; }
    }
}
