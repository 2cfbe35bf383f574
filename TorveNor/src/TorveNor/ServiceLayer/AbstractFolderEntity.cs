using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A stored entity filed in a folder: its name (<see cref="AbstractEntity"/>) and the folder (EntityFolderID) it lies in.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public abstract class AbstractFolderEntity : AbstractEntity
    {
        [DataMember]
        [ORMField]
        public string EntityFolderID { get; set; }
    }
}
