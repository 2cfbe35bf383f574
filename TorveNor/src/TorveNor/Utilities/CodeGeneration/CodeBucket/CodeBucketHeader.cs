using System;
using System.IO;
using TorveNor.Data.ORMapper;

namespace TorveNor.Utilities.CodeGeneration.CodeBucket
{
    /// <summary>
    /// A code bucket: C# source stored in the database and compiled, with the others, into GeneratedCodeBuckets.dll.
    /// </summary>
    [ORMEntity("code_bucket_header")]
    public class CodeBucketHeader : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField]
        public string Name { get; set; }

        [ORMField(typeof(TextFieldConverter))]
        public string Code { get; set; }

        [ORMField]
        public DateTime LastModified { get; set; }

        public override void BeforeSave()
        {
            if (string.IsNullOrEmpty(Id)) Id = Guid.NewGuid().ToString();
            LastModified = DateTime.Now;
        }

        /// <summary>True when the assembly was written after this bucket last changed.</summary>
        public bool IsAssemblyUptoDate(FileInfo assemblyFile)
        {
            return assemblyFile.Exists && assemblyFile.LastWriteTime >= LastModified;
        }
    }
}
