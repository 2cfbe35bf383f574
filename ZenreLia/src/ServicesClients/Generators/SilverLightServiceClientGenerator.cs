using System.IO;
using System.Linq;
using TorveNor.Utilities;

namespace ZenreLia.ServicesClients.Generators
{
    /// <summary>
    /// Services clients for Silverlight: Begin/End calls, compiled against the Silverlight SDK's
    /// reference assemblies in silverlightLibsDirectory (where they are missing, the compiler says so
    /// and writes nothing).
    /// </summary>
    public class SilverLightServiceClientGenerator : AbstractServiceClientGenerator
    {
        private static readonly string[] SilverLightReferences = { "mscorlib.dll", "system.dll", "System.Core.dll", "System.Net.dll", "System.Windows.dll", "System.Windows.Browser.dll", "System.Xml.dll", "System.Runtime.Serialization.dll", "System.ServiceModel.dll" };

        private readonly string silverlightLibsDirectory;

        public SilverLightServiceClientGenerator(string codeDirectory, string[] knownTypes, string[] references, string silverlightLibsDirectory)
            : base(codeDirectory, knownTypes, references)
        {
            this.silverlightLibsDirectory = silverlightLibsDirectory;
        }

        protected override TargetFramework Platform { get { return TargetFramework.Silverlight; } }

        protected override string SilverlightLibsDirectory { get { return silverlightLibsDirectory; } }

        protected override string[] GetPlatformReferences()
        {
            return SilverLightReferences.Select(r => Path.Combine(silverlightLibsDirectory ?? "", r)).ToArray();
        }
    }
}
