using TorveNor;
using TorveNor.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenreLia.ServicesClients.Generators;

namespace ZenreLia.ServicesClients
{
    public class CoreServicesClients
    {
        private readonly Log log = new Log(typeof(CoreServicesClients));

        public CoreServicesClients(string outputDir)
        {
            // Only the output location is checked at construction; the other inputs are checked
            // when the build runs.
            if (string.IsNullOrEmpty(outputDir))
                throw new ArgumentException("outputDir cannot be null nor empty", "outputDir");

            OutputDir = outputDir;
            Platform = TargetFramework.DotNet;
        }

        public string OutputDir { get; private set; }

        public bool IncludeDebugInfo { get; set; }

        public TargetFramework Platform { get; set; }

        public string? SilverlightLibsDirectory { get; set; }

        public string? FrontendFrameworkDll { get; set; }

        public string[]? References { get; set; }

        /// <summary>
        /// Passed unchanged to the code generator and not used anywhere else here.
        /// </summary>
        public int? MaxDegreeOfParallelism { get; set; }

        public void BuildCoreServicesClients()
        {
            // Required on both platforms, because the DLL supplies the known types to the
            // generator and is the first compile reference.
            if (string.IsNullOrEmpty(FrontendFrameworkDll))
                throw new Exception("FrontendFrameworkDll property must be set");

            if (!File.Exists(FrontendFrameworkDll))
                throw new Exception(string.Format("FrontendFrameworkDll '{0}' does not exist", FrontendFrameworkDll));

            DirectoryInfo tmpDir = FileUtilities.CreateTempDirectory();

            try
            {
                log.LogDebug(null, "generating code...");
                ServicesClientsCodeGenerator codeGenerator = new ServicesClientsCodeGenerator(typeof(TorveNor.ServiceLayer.Services.Folder.IFolderService).Assembly);
                codeGenerator.Platform = Platform;
                // The libs directory reaches the generator only for Silverlight; for .NET the
                // generator's value is left unset.
                if (Platform == TargetFramework.Silverlight)
                    codeGenerator.SilverlightLibsDirectory = SilverlightLibsDirectory;
                // Known types are parsed from the frontend framework DLL, by the .NET parser or by
                // the Silverlight parser, which also receives the libs directory.
                codeGenerator.KnownTypes = Platform == TargetFramework.DotNet ? TorveNor.Utilities.AssemblyParser.AssemblyTypesParser.ParseDotNetAssemblies(new[] { FrontendFrameworkDll }) : TorveNor.Utilities.AssemblyParser.AssemblyTypesParser.ParseSLAssemblies(new[] { FrontendFrameworkDll }, SilverlightLibsDirectory);
                codeGenerator.MaxDegreeOfParallelism = MaxDegreeOfParallelism;
                codeGenerator.GenerateServicesClientsCode(tmpDir.FullName);

                log.LogDebug(null, "compiling...");

                if (Platform == TargetFramework.DotNet)
                {
                    CompileNet(tmpDir.FullName);
                }
                else
                {
                    CompileForSL(tmpDir.FullName);
                }
            }
            finally
            {
                // A failed delete is logged, not thrown, so a cleanup error cannot replace an
                // exception already leaving the try block.
                try
                {
                    log.LogDebug(null, "deleting temp code directory '{0}'", tmpDir.FullName);
                    FileUtilities.DirectoryDelete(tmpDir.FullName, true);
                }
                catch (Exception ex)
                {
                    log.LogError(null, ex, string.Format("couldn't delete temp code directory '{0}'", tmpDir.FullName));
                }
            }
        }


        /// <summary>
        /// List of references for compiling the Silverlight clients
        /// </summary>
        private static readonly string[] SilverLightReferences = (new string[]{
			"mscorlib.dll",
			"system.dll",
			"System.Core.dll",
			"System.Net.dll",
			"System.Windows.dll",
			"System.Windows.Browser.dll",
			"System.Xml.dll",
			"System.Runtime.Serialization.dll",
            "System.ServiceModel.dll"
		});

        /// <summary>
        /// List of references for compiling the .NET clients
        /// </summary>
        private static readonly string[] DotNetReferences = (new string[]{
			"mscorlib.dll",
			"System.dll",
			"System.Data.dll",
			"System.Core.dll",
			"System.Runtime.Serialization.dll",
            "System.ServiceModel.dll"
		});

        private void CompileNet(string codeDir)
        {
            // The set holds each path once, so an entry in References that matches a path already
            // collected is not added a second time.
            HashSet<string> allReferencesSet = new HashSet<string>();
            allReferencesSet.Add(FrontendFrameworkDll);

            foreach (var @ref in DotNetReferences)
            {
                // Each framework name is resolved by loading the assembly in the current process
                // and taking its file location as the reference path.
                var asm = AssemblyHandling.TryLoad(@ref);
                if (asm == null)
                    throw new Exception(string.Format("assembly '{0}' could not be loaded", @ref));
                // An assembly that has no file location cannot be passed as a path, so it is left
                // out instead of failing the build.
                if (string.IsNullOrEmpty(asm.Location))
                {
                    continue;
                }
                if (allReferencesSet.Contains(asm.Location))
                    continue;
                allReferencesSet.Add(asm.Location);
            }

            // Extra references are used as given, with no load or existence check.
            if (References != null)
            {
                foreach (var @ref in References)
                {
                    if (allReferencesSet.Contains(@ref))
                        continue;
                    allReferencesSet.Add(@ref);
                }
            }

            log.LogDebug(null, "compiling dll");
            CodeCompiler.CompileFromDirectory(
                codeDir,
                Path.Combine(OutputDir, "CoreServicesClients.Net.dll"),
                IncludeDebugInfo,
                TargetFramework.DotNet,
                allReferencesSet.ToArray());
        }

        private void CompileForSL(string codeDir)
        {
            // This is checked only here, so a missing directory is reported after code generation
            // has already run.
            if (string.IsNullOrEmpty(SilverlightLibsDirectory))
                throw new Exception("SilverlightLibsDirectory property must be set");

            HashSet<string> allReferencesSet = new HashSet<string>();
            allReferencesSet.Add(FrontendFrameworkDll);
            foreach (var @ref in SilverLightReferences)
            {
                // Silverlight references are never loaded; each name is joined to the libs
                // directory, so "mscorlib.dll" becomes the mscorlib.dll path inside that
                // directory.
                allReferencesSet.Add(Path.Combine(SilverlightLibsDirectory, @ref));
            }

            log.LogDebug(null, "compiling dll");
            CodeCompiler.CompileFromDirectory(
                codeDir,
                Path.Combine(OutputDir, "CoreServicesClients.SL.dll"),
                IncludeDebugInfo,
                TargetFramework.Silverlight,
                allReferencesSet.ToArray());
        }
    }
}
