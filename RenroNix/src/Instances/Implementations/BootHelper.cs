/*
 * Applies SQL script files from a directory to the database and records each one as imported once
 * all its statements have run. Scripts come from the ImportedResources tracker for that directory,
 * are ordered by an optional Dependencies.xml, split into statements by the database driver's
 * command delimiters and run one by one through DynamicORM. The first read or execution failure is
 * logged and thrown, which ends the run.
 */
using System;
using System.IO;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Utilities;


namespace RenroNix.Instances.Implementations
{
    public static class BootHelper
    {
        private static Log log = new Log("Utilities");

        #region SQL Scripts management

        public static void InstallSQLScripts(string path)
        {
            DynamicORM dynamicOrm = new DynamicORM();
            ImportedResources importedResources = new ImportedResources(path);

            log.LogDebug(null, "looking for new/modified sql script files");
            FileInfo[] resources = importedResources.GetAllNonImportedResources("*.sql");
            // Dependencies.xml is optional; without it the scripts run in the order the tracker
            // returned them.
            FileInfo dependencyStorageFile = new FileInfo(Path.Combine(path, "Dependencies.xml"));

            if(dependencyStorageFile.Exists)
            {
                log.LogDebug(null, "sorting sql script files by order (in '{0}')", dependencyStorageFile);
                resources = RenroNix.ResourcesDirectoriesHelper.SortFiles(resources, dependencyStorageFile);
            }

            foreach(FileInfo fileInfo in resources)
            {
                if(log.IsDebugEnabled)
                    log.LogDebug(null, "found sql scripts to install : {0}", fileInfo.Name);

                string sqlScript;
                try
                {
                    sqlScript = File.ReadAllText(fileInfo.FullName);
                }
                catch(Exception ex)
                {
                    log.LogError(null, ex, "error reading sql script file : " + fileInfo.FullName);
                    throw new Exception("error reading sql script file : " + fileInfo.FullName, ex);
                }


                log.LogDebug(null, "executing sql script");
                // With no delimiters defined, the whole file runs as one statement.
                string[] statements = new[] { sqlScript };

                if(DynamicORM.DatabaseDriver.CommandDelimiters != null)
                    statements = sqlScript.Split(DynamicORM.DatabaseDriver.CommandDelimiters,
                        StringSplitOptions.RemoveEmptyEntries);
                foreach(string statement in statements)
                {
                    // TrimEnd turns whitespace-only pieces into empty strings, so text after the
                    // last delimiter, such as a trailing newline, is not sent as a command.
                    if(String.IsNullOrEmpty(statement.TrimEnd()))
                        continue;

                    log.LogDebug(null, "runnning sql statement :\r\n{0}", statement);
                    try
                    {
                        dynamicOrm.RunCommand(new SqlStatementQuery(statement, false));
                    }
                    catch(Exception ex)
                    {
                        log.LogError(null, ex, "error executing sql script from file : " + fileInfo.FullName);
                        // Throwing skips the recording below, so a failed file is never added or
                        // updated in the tracker, and the files after it are not run.
                        throw new Exception("error executing sql script from file : " + fileInfo.FullName, ex);
                    }
                }

                // Names the tracker already holds are updated; new names are added.
                if(importedResources.ContainsResource(fileInfo.Name))
                    importedResources.UpdateResource(fileInfo);
                else
                    importedResources.AddResource(fileInfo);

                if(log.IsDebugEnabled)
                    log.LogDebug(null, "sql script file '{0}' installed successfully", fileInfo.FullName);
            }
        }

        #endregion
    }
}
