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

        /// <summary>Moves a file (a DLL that may be in use) into <paramref name="toDirectory"/> under a new unique name, out of the way of its replacement.</summary>
        public static void MoveFile(string path, string toDirectory)
        {
            FileUtilities.CheckExistsAndCreateDir(toDirectory);
            File.Move(path, Path.Combine(toDirectory, Path.GetFileName(path) + "." + Guid.NewGuid().ToString("N")));
        }

        /// <summary>The assembly of a file path, or of a framework file name such as "System.dll"; null when it cannot be loaded.</summary>
        public static Assembly TryLoad(string name)
        {
            try
            {
                if (File.Exists(name)) return Assembly.LoadFrom(name);
#pragma warning disable 618
                return Assembly.LoadWithPartialName(Path.GetFileNameWithoutExtension(name));
#pragma warning restore 618
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
