/*
 * Creates any missing instance library directories named in InstanceSettings, on service,
 * application and server hosts in every phase. The three paths are handled in array order. A
 * creation failure is logged, then rethrown wrapped with the original as inner exception, which
 * ends the loop, so later paths in the array are not attempted.
 */
using System;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using static TorveNor.ServiceLayer.Settings;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;
using System.IO;

namespace RenroNix
{
    public class EnsureInstanceDirectories : IBootInitializable
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            string[] directoriesPath = new string[]
            {
                InstanceSettings.ServiceDlls,
                InstanceSettings.CodeBucketsAssembliesDirectory,
                InstanceSettings.CodeBucketsDirectory
            };

            foreach (string path in directoriesPath)
            {
                // Only a missing path is logged and created; an existing directory is passed over
                // without a message.
                if (!Directory.Exists(path))
                {
                    log.LogDebug("lib directory '{0}' doesn't exists. Creating it...", path);
                    try
                    {
                        // Directory.CreateDirectory also creates any missing parent directories of
                        // the path, so nested settings paths need no separate steps.
                        Directory.CreateDirectory(path);
                    }
                    catch(Exception e)
                    {
                        log.LogError(e, string.Format("error creating lib directory '{0}'", path));
                        // Rethrowing aborts this boot step instead of letting later steps run
                        // without the directory.
                        throw new Exception(string.Format("error creating lib directory '{0}'", path), e);
                    }
                }
            }
        }

        public int Ordinal => 700;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost, InitializableHost.ApplicationHost, InitializableHost.ServerHost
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

        public string Name => "Ensure Instance Directories";
    }
}
