/*
 * Rebuilds all code bucket assemblies at boot when this deployment installed module changes that
 * are newer than the compiled code bucket assembly, backing up the old file first. A failed build
 * is only logged, so the boot continues with whatever assembly remains.
 */
using TorveNor.ServiceLayer;
using TorveNor.Utilities.Service;
using System;
using System.IO;
using TorveNor;
using TorveNor.ServiceLayer.Utilities;
using System.Xml.Linq;
using System.Web.Services.Description;
using System.Linq;
using TorveNor.Utilities.CodeGeneration.CodeBucket;

namespace RenroNix
{
	/// <summary>
	/// This boot step will upgrade the code bucket assemblies
	/// </summary>
	public class UpgradeCodeBucketAssemblies : IBootInitializable, IInitializeUpgrade
	{
		private Log log = new Log("BootInitialization");
		
		public void Initialize()
		{
			// Load XAttribute from the System.Xml.Linq assembly and WebServiceAttribute from the System.Web.Services assembly
			//  (key assemblies used by Code Buckets during compilation)
			//  so that the AssemblyResolveService is able to find them when the server resolves a CB assembly.
			var xattAQN = typeof(XAttribute).AssemblyQualifiedName;
			var wsAttAQN = typeof(System.Web.Services.WebServiceAttribute).AssemblyQualifiedName;
			
			// only rebuild the CBs if any packages were actually installed in this deployment.
			var codeBucketFilePath = Path.Combine(Settings.InstanceSettings.CodeBucketsAssembliesDirectory, CodeBucketHelper.CODE_BUCKETS_ASSEMBLY_FILE_NAME);
			// Nothing happens on a first deployment that has no compiled assembly yet, or when no
			// modules changed.
			if (ServiceModuleInstallation.HasAnyChanges && File.Exists(codeBucketFilePath))
			{
				var codeBucketAssemblyFileInfo = new FileInfo(codeBucketFilePath);
				
				// Example: if the modules were installed after the assembly was last written, the
				// assembly is rebuilt; if the assembly was written after the install, it is
				// considered current and is kept.
				if(ServiceModuleInstallation.GetInstallFileTime() > codeBucketAssemblyFileInfo.LastWriteTime)
				{
					// The backup is taken before compiling, so a copy of the previous assembly
					// survives a build that fails or overwrites the file.
					FileUtilities.BackupFile(new FileInfo(codeBucketFilePath), 5);
					
					try { 
						CodeBucketHelper.BuildAndCompileAllCodeBuckets(null, true);
					}
					catch(Exception ex)
					{
						// The exception is logged rather than rethrown, so this boot step never
						// stops the ones after it.
						log.Error(ex);
					}
				}
			}
		}
		
		public Version OnlyRunIfUpgradingFrom => new Version(2, 0);

		public int Ordinal
		{
			get
			{
				return 1499;
			}
		}

		public InitializableHost[] Environments
		{
			get
			{
				// Unlike the database identity check, this step also lists the Application host.
				return new InitializableHost[]{
					InitializableHost.Hosting,
					InitializableHost.Application,
					InitializableHost.Console
				};
			}
		}

		public InitializablePhase Phase
		{
			get
			{
				return InitializablePhase.Backend;
			}
		}

		public string Name
		{
			get { return "Upgrade Code Bucket Assemblies"; }
		}
	}
}
