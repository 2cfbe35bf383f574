/*
 * Makes the generated code bucket assembly in the code bucket assemblies directory current at
 * boot, by rebuilding it, promoting a staged copy or installing the existing file. After the
 * assembly directories are cleaned up, a module installation newer than the current assembly
 * forces a rebuild and ends the method. Otherwise a staged .next file replaces the current one, a
 * missing assembly is built, and an existing one is checked against the stored code bucket headers
 * and then either rebuilt or installed as is. Build failures are logged, not thrown, so boot goes
 * on without a fresh assembly.
 */
using System;
using System.IO;
using System.Xml.Linq;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using TorveNor.Utilities.CodeGeneration;
using TorveNor.Utilities.CodeGeneration.CodeBucket;

namespace RenroNix
{
    public class SyncAndLoadCodeBucketsAssemblies:IBootInitializable
    {
        private Log log = new Log("BootInitialization");

        #region IBootInitializable Members
        public void Initialize()
        {
            string linqTypeName = typeof(XAttribute).AssemblyQualifiedName;
            string wsTypeName = typeof(System.Web.Services.WebServiceAttribute).AssemblyQualifiedName;

            CodeBucketHelper.CleanUpBucketAssembliesDirectories();
            // A file with the .next suffix is a staged replacement that is swapped in below before
            // anything is installed.
            string nextAssemblyPath = Path.Combine(TorveNor.ServiceLayer.Settings.InstanceSettings.CodeBucketsAssembliesDirectory, "GeneratedCodeBuckets.dll.next");
            string thisAssemblyPath = Path.Combine(TorveNor.ServiceLayer.Settings.InstanceSettings.CodeBucketsAssembliesDirectory, "GeneratedCodeBuckets.dll");
            // A module installation change forces a rebuild only when the assembly exists and is
            // older than the install file time; an assembly written before that time is rebuilt.
            if(TorveNor.Utilities.Service.ServiceModuleInstallation.HasAnyChanges && File.Exists(thisAssemblyPath))
            {
                FileInfo thisAssemblyFileInfo = new FileInfo(thisAssemblyPath);
                if (TorveNor.Utilities.Service.ServiceModuleInstallation.GetInstallFileTime() > thisAssemblyFileInfo.LastWriteTime)
                {
                    FileUtilities.BackupFile(new FileInfo(thisAssemblyPath), 5);
                    try
                    {
                        CodeBucketHelper.BuildAndCompileAllCodeBuckets("GeneratedCodeBuckets.dll", true);
                    }
                    catch (Exception e)
                    {
                        log.LogError(this, e);
                    }
                    // Returning here skips the staged-file check and the header comparison,
                    // whether or not the build succeeded.
                    return;
                }
            }

            if (File.Exists(nextAssemblyPath))
            {
                // there is an assembly to move over     
                FileUtilities.BackupFile(new FileInfo(thisAssemblyPath), 5);      
                // Overwrite is needed because the current assembly may exist; the staged file is
                // deleted afterwards so the next boot does not promote it again.
                File.Copy(nextAssemblyPath, thisAssemblyPath, true);
                File.Delete(nextAssemblyPath);
                CodeBucketHelper.InstallCodeBucketAssembly(thisAssemblyPath, false);
            }
            else if (!File.Exists(thisAssemblyPath))
            {
                // no assembly at all
                try
                {
                    CodeBucketHelper.BuildAndCompileAllCodeBuckets("GeneratedCodeBuckets.dll", true);

                }
                catch (Exception e)
                {
                    log.LogError(this, e);
                }
            }
            else
            {
                // there is a current assembly, need to check to see if its up to date
                FileInfo thisAssemblyFileInfo = new FileInfo(thisAssemblyPath);
                bool needsBuild = false;
                ORM<CodeBucketHeader> codeBucketOrm = new ORM<CodeBucketHeader>();
                CodeBucketHeader[] codeBucketHeaders = codeBucketOrm.Fetch();
                // With no stored headers, the code bucket directories are cleaned and the assembly
                // is deleted, and nothing is built or installed in this branch.
                if (codeBucketHeaders == null || codeBucketHeaders.Length == 0)
                {
                    //default code for when we have no assembly.. everything should just initialize code should just work as we've started over
                    CodeBucketHelper.CleanUpCodeBucketsDirectories();
                    File.Delete(thisAssemblyFileInfo.FullName);
                }
                else
                {
                    foreach (CodeBucketHeader codeBucketHeader in codeBucketHeaders)
                    {
                        // The loop stops at the first header whose IsAssemblyUptoDate check fails,
                        // since one stale header is enough to rebuild everything.
                        if (!codeBucketHeader.IsAssemblyUptoDate(thisAssemblyFileInfo))
                        {
                            needsBuild = true;
                            break;
                        }
                    }
                    if (needsBuild)
                    {
                        // need to do a build
                        try
                        {
                            CodeBucketHelper.BuildAndCompileAllCodeBuckets("GeneratedCodeBuckets.dll", true);
                        }
                        catch (Exception e)
                        {
                            log.LogError(this, e);
                        }
                    }
                    else
                    {
                        // this assembly is up to date
                        CodeBucketHelper.InstallCodeBucketAssembly(thisAssemblyPath, false);
                    }
                }
            }
        }

        public int Ordinal
        {
            get { return 1500; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new[] { InitializableHost.WebInstance,InitializableHost.MultiUserInstance,InitializableHost.DesktopInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BootInitialization; }
        }

        public string Name
        {
            get { return "Sync And Load CodeBuckets Assemblies"; }
        }

        #endregion
    }
}
