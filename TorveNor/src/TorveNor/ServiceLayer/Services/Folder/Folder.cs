using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    [DataContract]
    public class Folder
    {
        [DataMember]
        public string FolderID { get; set; }
    }
}
