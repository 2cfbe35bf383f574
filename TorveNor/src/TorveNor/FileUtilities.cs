using System.IO;

namespace TorveNor
{
    public static class FileUtilities
    {
        /// <summary>Creates the directory unless it exists or no path is given.</summary>
        public static void CheckExistsAndCreateDir(string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                Directory.CreateDirectory(path);
        }
    }
}
