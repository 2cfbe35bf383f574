/*
 * Generates services client source code for one runtime-compiled assembly into a temporary
 * directory, then compiles that code into a single DLL under OutputDir for either .NET or
 * Silverlight. The constructor checks its arguments and sets Platform to DotNet by default. The
 * public properties set the references and generator options that BuildServicesClients reads.
 * BuildServicesClients checks FrontendFrameworkDll, runs the generator and throws if it produced
 * no files. It then calls CompileNet or CompileForSL according to Platform, and in a finally block
 * tries to delete the temporary directory, logging any failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TorveNor;
using TorveNor.Utilities;
using ZenreLia.ServicesClients.Generators;
using ZenreLia.ServicesClients.Handlers;
using ZenreLia.ServicesClients.Utilities;
using TorveNor.ServiceLayer;

namespace ZenreLia.ServicesClients
{
	/// <summary>
	/// Class designed to generate WCF Services clients infrastructure on runtime compiled assemblies
	/// </summary>
	public class RuntimeCompiledAssemblyServicesClients
	{
		/// <summary>
		/// The assembly the clients are generated for; set only by the constructor and never null.
		/// </summary>
		private readonly Assembly runtimeCompiledAssembly;
		private readonly Log log = new Log(typeof(RuntimeCompiledAssemblyServicesClients));

		public RuntimeCompiledAssemblyServicesClients(Assembly runtimeCompiledAssembly, string outputDir)
		{
			// outputDir is checked before the assembly, so when both are invalid the caller gets
			// the ArgumentException for outputDir.
			if (string.IsNullOrEmpty(outputDir))
				throw new ArgumentException("outputDir cannot be null nor empty", "outputDir");

			if (runtimeCompiledAssembly == null)
				throw new ArgumentNullException("runtimeCompiledAssembly");

			this.runtimeCompiledAssembly = runtimeCompiledAssembly;
			OutputDir = outputDir;

			// Callers that target Silverlight must change Platform after construction.
			Platform = TargetFramework.DotNet;
		}

		public string OutputDir { get; private set; }
		public bool IncludeDebugInfo { get; set; }
		public TargetFramework Platform { get; set; }
		/// <summary>
		/// path to the directory with the silverlight add references containing the silverlight references
		/// </summary>
		public string SilverlightLibsDirectory { get; set; }
		public string FrontendFrameworkDll { get; set; }
		public string CoreServicesClientsDll { get; set; }
		/// <summary>
		/// Optional; null is passed to the generator as an empty array and skipped when references
		/// are built.
		/// </summary>
		public string[] ModulesServicesClientsDlls { get; set; }
		/// <summary>
		/// Passed to the generator unchanged; null leaves the degree of parallelism to the
		/// generator.
		/// </summary>
		public int? MaxDegreeOfParallelism { get; set; }

		/// <summary>
		/// Compiles the services clients into 1 assembly that depends on a bunch of core services clients assemblies compiled earlier.
		/// </summary>
		public void BuildServicesClients()
		{
			// FrontendFrameworkDll is the only reference path checked for existence before
			// generation starts.
			if(string.IsNullOrEmpty(FrontendFrameworkDll))
				throw new Exception("FrontendFrameworkDll property must be set");
			if(!File.Exists(FrontendFrameworkDll))
				throw new Exception(string.Format("FrontendFrameworkDll '{0}' does not exist", FrontendFrameworkDll));

			// Created before the try so that the finally block can always reach it; it holds
			// generated sources for this call only.
			var codeDir = FileUtilities.CreateTempDirectory();
			try
			{
				log.LogDebug("generating code...");

				var generator = new RuntimeCompiledAssemblyServicesClientsCodeGenerator(runtimeCompiledAssembly, FrontendFrameworkDll, CoreServicesClientsDll, ModulesServicesClientsDlls ?? new string[0])
				{
					Platform = Platform
				};
				// SilverlightLibsDirectory is handed to the generator only when the target is
				// Silverlight.
				if(Platform == TargetFramework.Silverlight)
					generator.SilverlightLibsDirectory = SilverlightLibsDirectory;

				generator.MaxDegreeOfParallelism = MaxDegreeOfParallelism;
				generator.GenerateCode(codeDir.FullName);

				// An empty directory means there is nothing to compile; the finally block still
				// deletes the directory after this exception.
				if(codeDir.GetFiles().Length == 0)
					throw new NoCodeGeneratedException();


				log.LogDebug("compiling...");
				// Any Platform value other than DotNet is compiled as Silverlight.
				if(Platform == TargetFramework.DotNet)
				{
					CompileNet(codeDir.FullName);
				}
				else
				{
					CompileForSL(codeDir.FullName);
				}
			}
			finally
			{
				// A failed delete is logged and swallowed so that it does not replace the result
				// of generation or an exception already being thrown.
				try
				{
					log.LogDebug("deleting temp code directory '{0}'", codeDir.FullName);
					FileUtilities.DirectoryDelete(codeDir.FullName, true);
				}
				catch(Exception e)
				{
					log.LogError(e, string.Format("couldn't delete temp code directory '{0}'", codeDir.FullName));
				}
			}
		}

		#region Compilation

		/// <summary>
		/// References are the framework DLL, the core clients DLL, any module DLLs and the on-disk
		/// locations of DotNetReferences; the output name inside OutputDir is fixed.
		/// </summary>
		private void CompileNet(string codeDir)
		{
			// proccessing references
			HashSet<string> references = new HashSet<string>();
			references.Add(FrontendFrameworkDll);
			references.Add(CoreServicesClientsDll);
			// Rebuilding the set drops duplicate paths, e.g. a module path equal to
			// CoreServicesClientsDll appears only once.
			if(ModulesServicesClientsDlls != null)
				references = new HashSet<string>(references.Concat(ModulesServicesClientsDlls));

			// Each standard assembly is loaded only to find its file path; a load failure aborts
			// compilation, and an assembly with an empty Location is left out.
			foreach(string @ref in DotNetReferences)
			{
				Assembly a = AssemblyHandling.TryLoad(@ref);
				if(a == null)
					throw new Exception(string.Format("assembly '{0}' could not be loaded", @ref));

				if (String.IsNullOrEmpty(a.Location))
					continue;
				if(!references.Contains(a.Location))
					references.Add(a.Location);
			}

			log.LogDebug("compiling dll");

			CodeCompiler.CompileFromDirectory(codeDir, Path.Combine(OutputDir, "RuntimeCompiledAssemblyServicesClients.Net.dll"), IncludeDebugInfo, TargetFramework.DotNet, references.ToArray());
		}

		/// <summary>
		/// Silverlight references are built from file names joined to SilverlightLibsDirectory
		/// rather than by loading assemblies into the current process.
		/// </summary>
		private void CompileForSL(string codeDir)
		{
			// proccessing references
			HashSet<string> references = new HashSet<string>();
			references.Add(FrontendFrameworkDll);
			references.Add(CoreServicesClientsDll);
			if(ModulesServicesClientsDlls != null)
				references = new HashSet<string>(references.Concat(ModulesServicesClientsDlls));

			// This check runs only now, after the generator has already written code.
			if(string.IsNullOrEmpty(SilverlightLibsDirectory))
				throw new Exception("SilverlightLibsDirectory property must be set");
			foreach (string @ref in SilverLightReferences)
			{
				references.Add(Path.Combine(SilverlightLibsDirectory, @ref));
			}

			log.LogDebug("compiling dll");

			CodeCompiler.CompileFromDirectory(codeDir, Path.Combine(OutputDir, "RuntimeCompiledAssemblyServicesClients.SL.dll"), IncludeDebugInfo, TargetFramework.Silverlight, references.ToArray());
		}

		/// <summary>
		/// File names resolved against SilverlightLibsDirectory; includes the System.Net and
		/// System.Windows libraries, which the .NET list lacks.
		/// </summary>
		private static readonly string[] SilverLightReferences = new[]
		                                                              	{
		                                                              		"mscorlib.dll",
		                                                              		"system.dll",
		                                                              		"System.Core.dll",
		                                                              		"System.Net.dll",
		                                                              		"System.Windows.dll",
		                                                              		"System.Windows.Browser.dll",
		                                                              		"System.Xml.dll",
		                                                              		"System.Runtime.Serialization.dll",
		                                                              		"System.ServiceModel.dll"
		                                                              	};

		/// <summary>
		/// Names resolved by loading them in the current process to obtain each file location.
		/// </summary>
		private static readonly string[] DotNetReferences = new[]
		                                                     	{
		                                                     		"mscorlib.dll",
		                                                     		"System.dll",
		                                                     		"System.Core.dll",
		                                                     		"System.Runtime.Serialization.dll",
		                                                     		"System.ServiceModel.dll"
		                                                     	};

		#endregion
	}
}
