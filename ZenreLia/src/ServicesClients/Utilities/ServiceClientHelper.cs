using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ZenreLia.ServicesClients.Handlers;

namespace ZenreLia.ServicesClients.Utilities
{
    public static class ServiceClientHelper
    {
        /// <summary>True when the .NET services clients are missing or older than one of the contract assemblies.</summary>
        public static bool NeedsUpdate(Assembly[] contractAssemblies)
        {
            FileInfo clients = new FileInfo(new DotNetHandler().OutputAssemblyPath);
            if (!clients.Exists)
                return true;
            return contractAssemblies.Any(a => string.IsNullOrEmpty(a.Location) || File.GetLastWriteTimeUtc(a.Location) > clients.LastWriteTimeUtc);
        }

        /// <summary>Sorts in place: assemblies that reference fewer of the others come first, so what is referenced comes before what references it.</summary>
        public static void SortAssembliesByRefCount(Assembly[] assemblies)
        {
            string[] names = assemblies.Select(a => a.GetName().Name).ToArray();
            int[] refCounts = assemblies.Select(a => a.GetReferencedAssemblies().Count(r => names.Contains(r.Name))).ToArray();
            Array.Sort(refCounts, assemblies);
        }
    }
}
