using System;
using System.IO;
using System.Reflection;

namespace TorveNor
{
    /// <summary>
    /// Resolves assemblies the runtime cannot find from the server's own folders.
    /// </summary>
    public static class AssemblyHandling
    {
        private static readonly string[] folders = { "", "bin", "lib", "framework" };

        public static Assembly AssembyResolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                if (loaded.GetName().Name == name) return loaded;
            foreach (string folder in folders)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, name + ".dll");
                if (File.Exists(path)) return Assembly.LoadFrom(path);
            }
            return null;
        }
    }
}
