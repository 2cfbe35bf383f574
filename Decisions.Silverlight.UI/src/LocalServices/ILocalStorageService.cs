/*
 * Isolated storage wrapper. It loads and stores named byte buffers or streams, opens files, reads
 * file info, handles mapped files, and reports availability, quota and space figures.
 */
using System.IO;
using System.IO.IsolatedStorage;
using TorveNor.SL;



namespace Decisions.Silverlight.UI.LocalServices
{
    public interface ILocalStorageService : ILocalStorage
    {
        byte[] Load(string name);

        // file based methods
        bool FileExists(string fileName);
        IsolatedStorageFileStream OpenFile(string fileName);
        IsolatedStorageFileStream OpenFile(string name, bool useMapping);
        IsolatedFileInfo GetFileInfo(string fileName);
        bool Store(string name, byte[] buffer);
        /// <summary>
        /// Store overloads take an optional mapFile flag and return a bool result.
        /// </summary>
        bool Store(string name, byte[] buffer, bool mapFile);
        bool Store(string name, Stream stream, bool mapFile);

        void RemoveMappedFile(string name);
        string GetResourceMappedFile(string name);

        bool IsStorageAvailable { get; }
        long AvailableFreeSpace { get; }
        long Quota { get; }
        long UsedSize { get; }
    }
}
