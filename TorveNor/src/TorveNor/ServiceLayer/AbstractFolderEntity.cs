using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer
{
    /// <summary>A stored entity filed in a folder (<see cref="EntityFolderID"/>).</summary>
    [DataContract]
    public abstract class AbstractFolderEntity : AbstractEntity
    {
        [DataMember]
        [ORMField]
        public string EntityFolderID { get; set; }
    }
}
