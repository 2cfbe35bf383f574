using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ImportExport
{
    /// <summary>What an import stored: the number of entities, and the files it could not read (with why).</summary>
    [DataContract]
    public class ImportResult
    {
        [DataMember] public int ImportedEntitiesCount { get; set; }
        [DataMember] public string[] Errors { get; set; }
    }
}
