/*
 * Compiles a snippet of method source into an in-memory assembly and keeps the outcome in the
 * assembly and error fields for callers to read afterwards.
 */
using TorveNor.Utilities;
using System;
using System.Reflection;

namespace Scripting
{
    class CompilerHelper
    {
        internal Assembly assembly;
        internal string error;
        internal String lastCode = null;
        
        internal void CompileCode(string ScriptCode)
        {
            // Recompiling identical text is skipped, so the previous assembly and error stay in
            // place; a null script on a fresh helper equals the initial lastCode and is never
            // compiled.
            if (ScriptCode == lastCode)
                return;
            else
                lastCode = ScriptCode;

            // The snippet becomes a member of MethodNamespace.MethodClass, which is the type name
            // every caller looks up by reflection.
            string ScriptWrapper = " namespace MethodNamespace {  public class MethodClass { " + ScriptCode + " } }";

            try
            {
                this.error = null;
                this.assembly = null;
                this.assembly = CodeCompiler.CompileCode(ScriptWrapper);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

    }
}
