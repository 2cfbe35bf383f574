/*
 * Moves files whose names end in csv from the application base directory into a Logs folder,
 * creating that folder if needed and appending .old to each moved name.
 */
using System;
using System.IO;
using TorveNor.ServiceLayer;
using TorveNor;

namespace RenroNix.BootInitializers
{
    class MoveOldLogFiles : IBootInitializable
    {
        public void Initialize()
        {

            string logDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");

            if (!Directory.Exists(logDirectory))
                Directory.CreateDirectory(logDirectory);

            string[] nonMonthFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory);

            foreach (string file in nonMonthFiles)
            {
                // The test is on the last three characters, with no dot and case-sensitive, so
                // report.csv and reportcsv are moved but report.CSV stays.
                if (file.EndsWith("csv"))
                {
                    try
                    {
                        // A failed move, for example when Logs already holds a file with that name
                        // plus .old, is ignored, and the file stays where it was.
                        File.Move(file, Path.Combine(logDirectory, Path.GetFileName(file) + @".old"));
                    }
                    catch
                    {
                    }
                }   
                
            }

        }

        public int Ordinal
        {
            get
            {
                return -1000;
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.Pre;
            }
        }

        public string Name
        {
            get
            {
                return "Move Log Files";
            }
        }
    }
}
