/*
 * After boot and database setup, in the town house and web application hosts, deletes files older
 * than 30 days from a HUI temp folder located relative to the application base directory. Any
 * exception, including a failed delete, is caught and logged as a warning, so startup continues.
 * Files not yet reached when a delete throws stay until a later run. It implements IInitializable
 * as well as IBootInitializable and has ordinal 10000.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using TorveNor;
using TorveNor.ServiceLayer;
namespace RenroNix.BootInitializers
{
    public class CleanupHUITempFolder : IBootInitializable, IInitializable, IInializableOrder
    {
        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.TownHouse,
                    InitializableHost.WebApplication
                };
            }
        }

        /// <inheritdoc />
        public InitializablePhase Phase
        {
            get { return InitializablePhase.PostBootAndDatabase; }
        }

        /// <inheritdoc />
        public string Name
        {
            get { return "Cleanup HUI Temp Folder"; }
        }

        /// <inheritdoc />
        public int Ordinal
        {
            get { return 10000; }
        }


        /// <inheritdoc />
        public void Initialize()
        {
            try
            {
                // The path is relative to the exe directory, a sibling "ZalvoVia Host"
                // folder. If the folder is missing, nothing happens.
                string tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../ZalvoVia Host/HUI/tempFiles");
                    
                DirectoryInfo new_d = new DirectoryInfo(tempPath);
                if (new_d.Exists)
                {
                    // GetFiles lists only the top level of the folder, so files inside subfolders
                    // are never deleted.
                    FileInfo[] filesToDelete = new_d.GetFiles();
                    
                    if(filesToDelete != null && filesToDelete.Length > 0)
                    {
                        //Find all files that are older than 30 days
                        var filesToBeDeleted = filesToDelete.Where(f => f.LastWriteTime < DateTime.Now.Subtract(TimeSpan.FromDays(30)));
                    
                        // The lazy Where runs here, and the cutoff is recomputed from DateTime.Now
                        // for each file. A file last written 31 days ago is deleted; one written
                        // 29 days ago is kept.
                        foreach(FileInfo file in filesToBeDeleted)
                        {
                            file.Delete();
                        }
                    }
               
                }
            }
            catch (Exception ex)
            {
                // The whole exception, stack included, goes into the warning text; nothing is
                // rethrown.
                new Log("CleanupHUITempFolder").Warn($"Error while doing cleanup of HUI/Tempfiles Folder, {ex}");
            }
        }
    }
}
