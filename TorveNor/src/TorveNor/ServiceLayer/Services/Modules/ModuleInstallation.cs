using System;

namespace TorveNor.ServiceLayer.Services.Modules
{
    /// <summary>The extension data of a module's folder: the package last imported and the module's build.</summary>
    public class ModuleInstallation
    {
        public bool IsImported { get; set; }
        public bool IsInstalled { get; set; }
        public long PackageSize { get; set; }
        public DateTime PackageLastModified { get; set; }
        public string Version { get; set; }
        public DateTime ModuleCompiledOnDate { get; set; }
        public string ModuleCompiledOnServer { get; set; }
    }
}
