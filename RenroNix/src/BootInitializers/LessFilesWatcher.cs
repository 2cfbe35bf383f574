/*
 * Installs and compiles the Less style files at boot, then watches their folder and recompiles
 * after edits. A FileSystemWatcher on the Less folder routes create and change events for *.Less
 * files to one handler, which restarts a one-second timer. A burst of events therefore leads to a
 * single compile once a second passes with no new event. When the timer fires it stops itself,
 * skips the work if a manual compile is under way, and otherwise compiles and syncs the styles.
 */
using System;
using System.IO;
using System.Threading;
using System.Timers;
using TorveNor.Utilities;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.Data.ORMapper;
using TorveNor.Data.Messaging;
using TorveNor.Data.Messaging.Synchronization;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Watches the Less files
    /// </summary>
    public class LessFilesWatcher : IBootInitializable
    {
        /// <summary>
		/// signals events that a file has been added or changed.
		/// </summary>
		private FileSystemWatcher watcher;

        /// <summary>
        /// Batch Operation on the website directory
        /// </summary>
        private System.Timers.Timer notificationTimer;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[] { InitializableHost.ControlHost, InitializableHost.ServiceHost };
            }
        }

        public string Name
        {
            get
            {
                return "Less Files Watcher";
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.Post;
            }
        }

        public string LessFileDirectory
        {
            get
            {
                return Path.Combine(StyleFileDirectory, "Less");
            }
        }

        public string StyleFileDirectory
        {
            get
            {
                // The styles folder is resolved relative to the application base directory, one
                // level up and then into the host's HUI folder, so it depends on how the hosts are
                // laid out on disk.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../ZalvoVia Host/HUI/styles");
            }
        }

        public void Initialize()
        {
            LessFileUtilities.InstallAndCompileLessFiles();

            watcher = new FileSystemWatcher();

            watcher.Path = LessFileDirectory;

            // Changes to file name, last write time and creation time are watched; attribute-only
            // or size-only changes are not.
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;

            watcher.Filter = "*.Less";

            watcher.Created += new FileSystemEventHandler(LocalFileAdded);
            watcher.Changed += new FileSystemEventHandler(LocalFileAdded);

            watcher.EnableRaisingEvents = true;
            
            notificationTimer = new System.Timers.Timer();
            // The timer is created stopped, and only LocalFileAdded starts it; Elapsed runs on a
            // thread-pool thread.
            notificationTimer.Elapsed += NotificationTimer_Elapsed;
            notificationTimer.Interval = 1000;
        }

        private void NotificationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first makes each burst compile once, since AutoReset would otherwise repeat
            // the compile every second.
            notificationTimer.Stop();
            if (ThemeService.CompilingLessManually) // In case a manual compile is running, just leave.
                return;
            LessFileUtilities.CompileLessFiles();
            ServerResourcesUtilitites.SyncLessStyles();
        }

        private void LocalFileAdded(object sender, FileSystemEventArgs e)
        {
            //when files are added in a batch, event was getting fired multiple times so we made it a 1 second delay.
            notificationTimer.Stop();
            // Stop followed by Start restarts the one-second countdown; for example, saves at 0.0
            // s, 0.4 s and 0.9 s compile once, at about 1.9 s.
            notificationTimer.Start();
        }

        public int Ordinal
        {
            get
            {
                return 1080;
            }
        }
    }
}
