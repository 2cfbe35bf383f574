/*
 * Turns one reflected method into a synchronous flow step: a subclass supplies the MethodInfo and
 * its validation issues, and the step derives its inputs, its single outcome and its run from that
 * method. For int Add(int a, int b), InputData is a and b, and the outcome Done carries a Result
 * of type Int32. Run with a = 2 and b = 3 returns Done with Result 5.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.Flow.StepImplementations
{
    /// <summary>
    /// A step that runs one method: its parameters are the step's inputs (by name) and its return
    /// value is the output "Result" of the outcome "Done".
    /// </summary>
    public abstract class InvokeMethodStep : ISyncStep, IFlowEntity, INotifyPropertyChanged
    {
        public const string DoneOutcome = "Done";
        public const string ResultName = "Result";

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract MethodInfo GetMethodInfo();

        public abstract ValidationIssue[] GetValidationIssues();

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public DataDescription[] InputData
        {
            get
            {
                MethodInfo method = GetMethodInfo();
                if (method == null)
                    return new DataDescription[0];
                return method.GetParameters().Select(p => new DataDescription(p.ParameterType, p.Name)).ToArray();
            }
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                MethodInfo method = GetMethodInfo();
                // With a void return or no method there is still the one outcome Done, only
                // without the Result data.
                if (method == null || method.ReturnType == typeof(void))
                    return new[] { new OutcomeScenarioData(DoneOutcome) };
                return new[] { new OutcomeScenarioData(DoneOutcome, new DataDescription(method.ReturnType, ResultName)) };
            }
        }

        public ResultData Run(StepStartData data)
        {
            MethodInfo method = GetMethodInfo();
            // A null issue list reads as none, so the message may end with no reasons.
            if (method == null)
                throw new InvalidOperationException("The step has no method to run: " + string.Join("; ", (GetValidationIssues() ?? new ValidationIssue[0]).Select(i => i.Reason)));
            // Instance methods run on a new object of the declaring type each time, which needs a
            // public parameterless constructor.
            object target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType);
            object[] args = method.GetParameters().Select(p => data.Data[p.Name]).ToArray();
            // Exceptions the method throws come back wrapped in TargetInvocationException.
            object result = method.Invoke(target, args);
            if (method.ReturnType == typeof(void))
                return new ResultData(DoneOutcome);
            return new ResultData(DoneOutcome, new Dictionary<string, object> { { ResultName, result } });
        }
    }
}
