/*
 * Targets the full .NET framework. Its platform references are the four framework assemblies,
 * located through AssemblyHandling.TryLoad so the compiler receives their file paths.
 */
using System.Linq;
using TorveNor;
using TorveNor.Utilities;

namespace ZenreLia.ServicesClients.Generators
{
    /// <summary>Services clients for .NET, compiled against the running framework's assemblies.</summary>
    public class DotNetServiceClientGenerator : AbstractServiceClientGenerator
    {
        private static readonly string[] DotNetReferences = { "System.dll", "System.Core.dll", "System.Runtime.Serialization.dll", "System.ServiceModel.dll" };

        public DotNetServiceClientGenerator(string codeDirectory, string[] knownTypes, string[] references)
            : base(codeDirectory, knownTypes, references)
        {
        }

        protected override TargetFramework Platform { get { return TargetFramework.DotNet; } }

        protected override string[] GetPlatformReferences()
        {
            // Each short name is loaded and replaced by its Location, giving a full path to that
            // assembly.
            return DotNetReferences.Select(r => AssemblyHandling.TryLoad(r).Location).ToArray();
        }
    }
}
