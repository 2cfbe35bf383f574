using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;

namespace TorveNor.Utilities
{
    /// <summary>
    /// Compiles C# source in memory with CodeDom (Mono runs its mcs).
    /// </summary>
    public static class CodeCompiler
    {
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
    }
}
