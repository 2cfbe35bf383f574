using System.IO;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.BuildVersion
{
    /// <summary>
    /// Reports the version of the platform's core and when it was built.
    /// </summary>
    public class BuildVersionService
    {
        public static BuildVersionService Instance { get; } = new BuildVersionService();

        public BuildVersion GetBuildVersion(AbstractUserContext userContext)
        {
            var assembly = typeof(BuildVersionService).Assembly;
            return new BuildVersion { Version = assembly.GetName().Version, BuildDate = File.GetLastWriteTime(assembly.Location) };
        }
    }
}
