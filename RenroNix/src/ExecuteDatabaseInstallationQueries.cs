/*
 * Mirrors the server's SQL installation scripts into the instance's script directory and then runs
 * the scripts not yet recorded as imported. Initialize creates the instance directory if needed
 * and fails when the server source directory is missing. It then deletes instance scripts that
 * have no same-named server script, copies new or changed ones and copies Dependencies.xml before
 * calling InstallSQLScripts. That method orders the pending files, splits each into statements and
 * runs them, recording a file in ImportedResources only after all its statements succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor;
using TorveNor.ServiceLayer;
using static TorveNor.ServiceLayer.Settings;
using System.IO;
using TorveNor.Utilities;
using TorveNor.Data.ORMapper;

namespace RenroNix
{
    public class ExecuteDatabaseInstallationQueries : IBootInitializable
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            if (!Directory.Exists(InstanceSettings.SqlScriptsLocation))
            {
                log.LogDebug("Creating instance db installation queries directory '{0}'", InstanceSettings.SqlScriptsLocation);
                Directory.CreateDirectory(InstanceSettings.SqlScriptsLocation);
                log.LogDebug("Sql db installation queries directory was successfully created.");
            }

            // The server directory is the source of every script, so its absence is logged and
            // thrown rather than created.
            if (!Directory.Exists(GetSettings().SqlInstallationScripts))
            {
                log.LogError(string.Format("server sql installation script directory '{0}' doesn't exist", GetSettings().SqlInstallationScripts));
                throw new Exception(string.Format("server sql installation script directory '{0}' doesn't exist", GetSettings().SqlInstallationScripts));
            }
            
            string[] serverScripts = Directory.GetFiles(GetSettings().SqlInstallationScripts, "*.sql");

            //remove unecessary files
            string[] dbScripts = Directory.GetFiles(InstanceSettings.SqlScriptsLocation, "*.sql");

            // Pruning runs before copying so that scripts removed on the server are not left
            // behind in the instance directory.
            foreach (string s in dbScripts)
            {
                // Names are compared case-insensitively: instance "a.SQL" is kept when the server
                // has "A.sql".
                if (!serverScripts.Any(serverScript => string.Equals(Path.GetFileName(serverScript), Path.GetFileName(s), StringComparison.OrdinalIgnoreCase)))
                    File.Delete(s);
            }

            // The variable is reused but now lists the server directory again, so these are source
            // files, not instance files.
            dbScripts = Directory.GetFiles(GetSettings().SqlInstallationScripts, "*.sql");

            foreach (string path in dbScripts)
            {
                FileInfo sourceFile = new FileInfo(path);
                FileInfo destFile = new FileInfo(Path.Combine(InstanceSettings.SqlScriptsLocation, sourceFile.Name));
                // Copies when the target is missing, is older than the source or differs in size.
                // Example: target written at 10:00 with 500 bytes and source at 10:05 gives a
                // copy.
                if (!destFile.Exists || destFile.LastWriteTime < sourceFile.LastWriteTime || destFile.Length != sourceFile.Length)
                {
                    sourceFile.CopyTo(destFile.FullName, true);
                    // Refresh reloads the attributes the FileInfo cached before the copy. Setting
                    // the source's write time makes the next boot's comparison find the two files
                    // equal.
                    destFile.Refresh();
                    destFile.LastWriteTime = sourceFile.LastWriteTime;
                }
            }

            log.LogDebug("Copying dependencies file.");
            // File.Copy overwrites the instance copy and throws if the server directory lacks
            // Dependencies.xml.
            File.Copy(Path.Combine(GetSettings().SqlInstallationScripts, "Dependencies.xml"), Path.Combine(InstanceSettings.SqlScriptsLocation, "Dependencies.xml"), true);

            log.LogDebug("Running DB Installation Queries.");
            InstallSQLScripts(InstanceSettings.SqlScriptsLocation);
        }

        /// <summary>
        /// Public and path-driven, so it can run against any directory holding scripts and an
        /// optional Dependencies.xml.
        /// </summary>
        public void InstallSQLScripts(string path)
        {
            DynamicORM orm = new DynamicORM();
            ImportedResources resources = new ImportedResources(path);
            log.LogDebug("looking for new/modified sql script files");
            FileInfo[] scriptFiles = resources.GetAllNonImportedResources("*.sql");
            FileInfo dependenciesFile = new FileInfo(Path.Combine(path, "Dependencies.xml"));


            // Without Dependencies.xml, files run in the order GetAllNonImportedResources returned
            // them.
            if (dependenciesFile.Exists)
            {
                log.LogDebug("sorting sql script files by order (in '{0}')", dependenciesFile);
                scriptFiles = ResourcesDirectoriesHelper.SortFiles(scriptFiles, dependenciesFile); //sort files so the order is preserved
            }

            foreach (FileInfo scriptFile in scriptFiles)
            {
                if (log.IsDebugEnabled)
                    log.LogDebug("found sql scripts to install : {0}", scriptFile.Name);

                // When a database object is mapped to this file name, CheckBasicTypes runs on it
                // before the script executes.
                IORMDatabaseObject dbObject = ORMDatabaseObjects.GetORMDatabaseObjectByFileName(scriptFile.Name);
                if (dbObject != null)
                {
                    dbObject.CheckBasicTypes();
                }

                string sqlScript;
                try
                {
                    sqlScript = File.ReadAllText(scriptFile.FullName);
                } catch(Exception e)
                {
                    log.LogError(e, "error reading sql script file : " + scriptFile.FullName);
                    throw new Exception("error reading sql script file : " + scriptFile.FullName, e);
                }
               
                log.LogDebug("executing sql script");
                string[] sqlStatements = new string[]
                {
                    sqlScript
                };
                // With no delimiters the whole file runs as one command. Otherwise it is split and
                // empty pieces are dropped; with ';' as delimiter, "A;\r\n" gives "A" and "\r\n".
                if (DynamicORM.DatabaseDriver.CommandDelimiters != null)
                    sqlStatements = sqlScript.Split(DynamicORM.DatabaseDriver.CommandDelimiters, StringSplitOptions.RemoveEmptyEntries);

                foreach (string sql in sqlStatements)
                {
                    // Skips whitespace-only pieces such as the "\r\n" left after the last
                    // delimiter.
                    if (String.IsNullOrEmpty(sql.TrimEnd()))
                        continue;

                    log.LogDebug("runnning sql statement :\r\n{0}", sql);
                    try
                    {
                        orm.RunCommand(new SqlStatementQuery(sql));
                    }catch(Exception e)
                    {
                        log.LogError(e, "error executing sql script from file : " + scriptFile.FullName);
                        // A failing statement stops this file and the whole step. Statements
                        // already run stay applied, and the file is not recorded as imported
                        // because recording follows the loop.
                        throw new Exception("error executing sql script from file : " + scriptFile.FullName, e);
                    }
                }

                //add the file to the ImportedResources xml DB
                if (resources.ContainsResource(scriptFile.Name))
                    resources.UpdateResource(scriptFile);
                else
                    resources.AddResource(scriptFile);

                if (log.IsDebugEnabled)
                    log.LogDebug("sql script file '{0}' installed successfully", scriptFile.FullName);
            }
        }

        /// <summary>
        /// Ordinal 300 is the lowest of these boot steps.
        /// </summary>
        public int Ordinal => 300;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.ApplicationHost,
                    InitializableHost.ServerHost
                };
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.All;
            }
        }

        public string Name => "Execute Database Initialization Queries";
    }
}
