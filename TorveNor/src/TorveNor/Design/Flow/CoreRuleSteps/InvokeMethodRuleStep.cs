using System;
using System.Linq;
using System.Reflection;

namespace TorveNor.Design.Flow.CoreRuleSteps
{
    /// <summary>A rule step that answers with a method returning bool; its parameters are the inputs (by name).</summary>
    public abstract class InvokeMethodRuleStep : IRuleStep
    {
        public abstract MethodInfo GetMethodInfo();

        public abstract ValidationIssue[] GetValidationIssues();

        public bool Run(StepStartData data)
        {
            MethodInfo method = GetMethodInfo();
            if (method == null)
                throw new InvalidOperationException("The rule step has no method to run.");
            object target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType);
            return (bool)method.Invoke(target, method.GetParameters().Select(p => data.Data[p.Name]).ToArray());
        }
    }
}
