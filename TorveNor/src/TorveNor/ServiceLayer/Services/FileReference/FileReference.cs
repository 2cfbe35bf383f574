using System;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.FileReference
{
    /// <summary>A file kept on the server, uploaded in chunks; its contents grow until the upload is finished.</summary>
    [ORMEntity]
    [DataContract]
    public class FileReference : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }

        [ORMField]
        [DataMember] public string FileName { get; set; }

        /// <summary>The declared length of the file in bytes.</summary>
        [ORMField]
        [DataMember] public int Size { get; set; }

        [ORMField]
        [DataMember] public DateTime CreatedOn { get; set; }

        [ORMField]
        [DataMember] public bool IsComplete { get; set; }

        [ORMField]
        public byte[] Contents { get; set; }
    }
}
