using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;

namespace TorveNor.Utilities
{
    /// <summary>
    /// Compiles C# source with CodeDom (Mono runs its mcs).
    /// </summary>
    public static class CodeCompiler
    {
        private static readonly Log log = new Log("CodeCompiler");

        /// <summary>The compiled assembly; throws with the compiler's error lines when the code does not compile.</summary>
        public static Assembly CompileCode(string code)
        {
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll" }) { GenerateInMemory = true };
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, code);
                CompilerError[] errors = results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).ToArray();
                if (errors.Length > 0)
                    throw new Exception(string.Join(Environment.NewLine, errors.Select(e => string.Format("({0},{1}): {2}", e.Line, e.Column, e.ErrorText))));
                return results.CompiledAssembly;
            }
        }

        /// <summary>
        /// Compiles every .cs file of codeDirectory into outputAssembly. A Silverlight target needs its
        /// reference assemblies on disk: where they are missing nothing is compiled or written, and the
        /// log says so. Throws with the compiler's error lines when the code does not compile.
        /// </summary>
        public static void CompileFromDirectory(string codeDirectory, string outputAssembly, bool includeDebugInfo, TargetFramework platform, string[] references)
        {
            if (platform == TargetFramework.Silverlight)
            {
                string[] missing = references.Where(r => !File.Exists(r)).ToArray();
                if (missing.Length > 0)
                {
                    log.LogWarn("Silverlight target not compiled, '{0}' not written: its reference assemblies are not on this machine ({1})", outputAssembly, string.Join(", ", missing));
                    return;
                }
            }

            CompilerParameters parameters = new CompilerParameters(references, outputAssembly, includeDebugInfo);
            // A Silverlight build takes its mscorlib from the references, not from the running runtime.
            if (platform == TargetFramework.Silverlight)
                parameters.CompilerOptions = "/nostdlib";
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromFile(parameters, Directory.GetFiles(codeDirectory, "*.cs"));
                CompilerError[] errors = results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).ToArray();
                if (errors.Length > 0)
                    throw new Exception(string.Join(Environment.NewLine, errors.Select(e => string.Format("{0}({1},{2}): {3}", Path.GetFileName(e.FileName), e.Line, e.Column, e.ErrorText))));
            }
        }
    }
}
