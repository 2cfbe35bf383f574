using System.IO;

namespace TorveNor.Utilities
{
    public static class AssemblyDeployer
    {
        /// <summary>Writes the assembly's bytes into the directory; an existing file of that name is moved aside first (it may be loaded).</summary>
        public static void DeployAssembly(byte[] contents, string directory, string fileName)
        {
            string path = Path.Combine(directory, fileName);
            if (File.Exists(path)) AssemblyHandling.MoveFile(path, Path.Combine(directory, "Moved"));
            File.WriteAllBytes(path, contents);
        }
    }
}
