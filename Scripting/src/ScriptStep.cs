/*
 * A flow step whose method source is edited inline and compiled by its own CompilerHelper, instead
 * of pointing to a saved script. Setting ScriptCode recompiles at once and raises change notices
 * for the properties that depend on the method's signature. GetMethodInfo compiles lazily when
 * nothing has been compiled yet.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.StepImplementations;
using TorveNor.Design.Properties;
using TorveNor.Utilities;
using System;
using System.Linq;
using System.Reflection;

namespace Scripting
{
    [Writable]
    [AutoRegisterStep("Script Step", "Integration", "Scripting")]
    public class ScriptStep : InvokeMethodStep, IValidationSource
    {


        [PropertyClassification("Script")]
        [LongTextPropertyEditor(250)]
        [WritableValue]
        private string _scriptCode =
@"public void MyMethod() {


}";
        public string ScriptCode 
        {
            get 
            {
                return _scriptCode;
            }
            set
            {
                _scriptCode = value;
                h.CompileCode(value);
                base.OnPropertyChanged("ScriptCode");
                base.OnPropertyChanged("OutcomeScenarios");
                base.OnPropertyChanged("InputData");
                base.OnPropertyChanged("InputMapping");

            }
        }

        /// <summary>
        /// Compile state lives only in this instance and is not marked as a written value, so it is
        /// rebuilt from _scriptCode on first use.
        /// </summary>
        CompilerHelper h = new CompilerHelper();

        public override MethodInfo GetMethodInfo()
        {
            // Both fields being null means no compile has happened yet; after a failed compile,
            // error is set and this method does not retry.
            if (h.error == null && h.assembly == null)
            {
                h.CompileCode(ScriptCode);
            }

            if (h.assembly == null)
            {
                return null;
            }

            Type type = h.assembly.GetType("MethodNamespace.MethodClass");
            return type.GetMethods().Where(m => m.DeclaringType == type).FirstOrDefault();

            
        }

        public override ValidationIssue[] GetValidationIssues()
        {
            if (h.error != null)
            {
                return new ValidationIssue[] { new ValidationIssue(this, h.error, "", BreakLevel.Fatal, "ScriptCode") };
            }
            return null;
        }
    }
}
