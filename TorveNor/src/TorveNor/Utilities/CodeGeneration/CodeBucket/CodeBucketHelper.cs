using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;

namespace TorveNor.Utilities.CodeGeneration.CodeBucket
{
    /// <summary>
    /// Builds the stored code buckets into one assembly in the instance's code-bucket assemblies directory and loads it.
    /// </summary>
    public static class CodeBucketHelper
    {
        public const string CODE_BUCKETS_ASSEMBLY_FILE_NAME = "GeneratedCodeBuckets.dll";
        private static readonly Log log = new Log("CodeBuckets");

        /// <summary>Removes what earlier builds left in the assemblies directory besides the code-bucket assembly and its copies.</summary>
        public static void CleanUpBucketAssembliesDirectories()
        {
            string directory = Settings.InstanceSettings.CodeBucketsAssembliesDirectory;
            if (!Directory.Exists(directory)) return;
            foreach (string file in Directory.GetFiles(directory).Where(f => !Path.GetFileName(f).StartsWith(CODE_BUCKETS_ASSEMBLY_FILE_NAME)))
                File.Delete(file);
        }

        /// <summary>Removes the code buckets' generated sources.</summary>
        public static void CleanUpCodeBucketsDirectories()
        {
            string directory = Settings.InstanceSettings.CodeBucketsDirectory;
            if (!Directory.Exists(directory)) return;
            foreach (string file in Directory.GetFiles(directory))
                File.Delete(file);
        }

        /// <summary>Writes every stored code bucket's source and compiles them into <paramref name="assemblyFileName"/> (the default name when null).</summary>
        public static void BuildAndCompileAllCodeBuckets(string assemblyFileName, bool install)
        {
            CleanUpCodeBucketsDirectories();
            FileUtilities.CheckExistsAndCreateDir(Settings.InstanceSettings.CodeBucketsDirectory);
            FileUtilities.CheckExistsAndCreateDir(Settings.InstanceSettings.CodeBucketsAssembliesDirectory);
            string[] sources = new ORM<CodeBucketHeader>().Fetch().Select(header =>
            {
                string path = Path.Combine(Settings.InstanceSettings.CodeBucketsDirectory, header.Id + ".cs");
                File.WriteAllText(path, header.Code ?? "");
                return path;
            }).ToArray();
            string assemblyPath = Path.Combine(Settings.InstanceSettings.CodeBucketsAssembliesDirectory, assemblyFileName ?? CODE_BUCKETS_ASSEMBLY_FILE_NAME);
            log.LogDebug("compiling {0} code buckets into {1}", sources.Length, assemblyPath);

            CompilerParameters parameters = new CompilerParameters { OutputAssembly = assemblyPath, GenerateInMemory = false };
            parameters.ReferencedAssemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location) && Path.GetFileName(a.Location) != Path.GetFileName(assemblyPath))
                .GroupBy(a => a.GetName().Name).Select(g => g.First().Location).ToArray());
            CompilerResults results;
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
                results = provider.CompileAssemblyFromFile(parameters, sources);
            if (results.Errors.HasErrors)
                throw new Exception("code buckets do not compile: " + string.Join("; ", results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString())));
            if (install) InstallCodeBucketAssembly(assemblyPath, false);
        }

        /// <summary>Loads the code-bucket assembly into this AppDomain (from its bytes when <paramref name="loadFromBytes"/>, leaving the file unlocked).</summary>
        public static Assembly InstallCodeBucketAssembly(string assemblyPath, bool loadFromBytes)
        {
            log.LogDebug("loading code bucket assembly {0}", assemblyPath);
            return loadFromBytes ? Assembly.Load(File.ReadAllBytes(assemblyPath)) : Assembly.LoadFrom(assemblyPath);
        }
    }
}
