/*
 * Collects the full names of the public types defined in a set of assembly files, with duplicates
 * across files removed. ParseDotNetAssemblies loads each file for execution. ParseSLAssemblies
 * loads each file reflection-only and, for the length of the call, hooks a resolver that looks for
 * referenced assemblies in a given directory first. Both pass each assembly through GetTypeNames,
 * which still reports the types that load when others fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TorveNor.Utilities.AssemblyParser
{
    /// <summary>The full names of the types that client assemblies already define.</summary>
    public static class AssemblyTypesParser
    {
        public static string[] ParseDotNetAssemblies(string[] assembliesFiles)
        {
            List<string> result = new List<string>();
            foreach (string file in assembliesFiles)
                result.AddRange(GetTypeNames(Assembly.LoadFrom(file)));
            return result.Distinct().ToArray();
        }

        /// <summary>Silverlight assemblies are only inspected (reflection-only), their references resolved from silverlightLibsDirectory.</summary>
        public static string[] ParseSLAssemblies(string[] assembliesFiles, string silverlightLibsDirectory)
        {
            ResolveEventHandler resolve = (sender, args) =>
            {
                // The requested assembly's simple name plus ".dll" is looked up in
                // silverlightLibsDirectory; if that file is absent, the assembly is loaded
                // reflection-only by its display name instead.
                string path = Path.Combine(silverlightLibsDirectory, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.ReflectionOnlyLoadFrom(path) : Assembly.ReflectionOnlyLoad(args.Name);
            };
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += resolve;
            try
            {
                List<string> result = new List<string>();
                foreach (string file in assembliesFiles)
                    result.AddRange(GetTypeNames(Assembly.ReflectionOnlyLoadFrom(file)));
                return result.Distinct().ToArray();
            }
            finally
            {
                // Unhooking in finally keeps the handler from outliving this call, even when a
                // load throws.
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= resolve;
            }
        }

        private static IEnumerable<string> GetTypeNames(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types cannot be loaded, the exception's Types array holds null in
                // their place; those nulls are dropped so the remaining types are still reported.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t.IsPublic).Select(t => t.FullName);
        }
    }
}
