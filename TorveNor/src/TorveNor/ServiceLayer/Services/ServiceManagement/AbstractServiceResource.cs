/*
 * Stored record of a file the server installed, plus the mapping from its concrete resource type
 * to the folder that holds it. GetFile joins the application base directory, the Modules or lib
 * folder, the per-type folder from GetResourceDirName and the file name.
 */
using System;
using System.IO;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// A file the server installed for others to take (libraries, web pages): a module's under Modules\&lt;module&gt;\&lt;kind&gt;,
    /// else under lib\&lt;kind&gt;.
    /// </summary>
    public abstract class AbstractServiceResource : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField]
        public string EntityName { get; set; }

        [ORMField]
        public string EntityFolderID { get; set; }

        [ORMField("file_name")]
        public string FileName { get; set; }

        [ORMField]
        public string ModuleName { get; set; }

        /// <summary>The size and last write time of the file when it was installed.</summary>
        [ORMField]
        public long FileSize { get; set; }

        [ORMField]
        public DateTime FileLastModified { get; set; }

        public override void BeforeSave()
        {
            // Only an empty Id gets a new GUID, so an Id set before saving is kept.
            if (string.IsNullOrEmpty(Id)) Id = Guid.NewGuid().ToString();
        }

        public FileInfo GetFile()
        {
            // Only null selects lib; an empty ModuleName still takes the Modules branch. Example:
            // a CliLibrary of module M with file name a.dll resolves to
            // base\Modules\M\CLIDlls\a.dll.
            string directory = ModuleName != null
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", ModuleName, GetResourceDirName(GetType()))
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lib", GetResourceDirName(GetType()));
            return new FileInfo(Path.Combine(directory, FileName));
        }

        public static string GetResourceDirName(Type resourceType)
        {
            // The match is on the exact type, so a subclass of a listed type, or this abstract
            // type itself, throws NotSupportedException.
            if (resourceType == typeof(WebLibrary)) return "WebHostFiles";
            if (resourceType == typeof(WebPagesFile)) return "WebPages";
            if (resourceType == typeof(CliLibrary)) return "CLIDlls";
            if (resourceType == typeof(SilverLightLibrary)) return "SilverlightDlls";
            if (resourceType == typeof(AgentLibrary)) return "AgentDlls";
            if (resourceType == typeof(ServiceLibrary)) return "ServicesDlls";
            throw new NotSupportedException(string.Format("resource type is not supported '{0}' or is not a resource type", resourceType));
        }
    }
}
