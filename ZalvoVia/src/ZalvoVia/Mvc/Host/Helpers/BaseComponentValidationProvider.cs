/*
 * Holds the shared gate for component validation. RunValidation reads the outcome lists from the
 * component by reflection and calls the overridable GetValidationIssues only when the chosen
 * outcome scenario is among them. Properties are looked up by name, so a component that lacks one
 * contributes the default: null for the lists and false for the flags. The default
 * GetValidationIssues reports a value as missing only when its output is null.
 */
using System.Collections.Generic;
using System.Linq;
using Welnotec.Components;
using TorveNor.ServiceLayer.Services.ContextData;
using System;
using System.Reflection;
using TorveNor;
using Decisions.Silverlight.UI.Forms;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public abstract class BaseComponentValidationProvider
    {
        private static bool IsControlDataContentBase(object control)
        {
            return CheckGenricType(control, typeof(DataContentBase<,>));
        }

        /// <summary>
        /// Walks the runtime type and each base type, comparing generic type definitions. A class
        /// deriving from a closed DataContentBase&lt;,&gt; counts, while a non-generic base does
        /// not.
        /// </summary>
        private static bool CheckGenricType(object obj, Type typeToCheck)
        {
            for (var temp = obj.GetType(); temp != null; temp = temp.BaseType)
            {
                if (temp.IsGenericType && temp.GetGenericTypeDefinition() == typeToCheck)
                {
                    return true;
                }
            }
            return false;
        }

        private static T GetPropertyValue<T>(object obj, string propertyName)
        {
            PropertyInfo propertyInfo = obj.GetType().GetProperty(propertyName);
            // The property value is cast to T, so a property of another type throws
            // InvalidCastException instead of returning the default.
            return (propertyInfo != null) ? (T)propertyInfo.GetValue(obj, null) : default(T);
        }


        public ValidationIssue[] RunValidation(SilverFormComponentBase component, DataPair value, string outcomeSenarioName)
        {
            List<string> validOutcome = new List<string>();
            //get the outcomes specified in Required on outputs
            var requiredOnOutputs = GetPropertyValue<string[]>(component, "RequiredOnOutputs");
            if (requiredOnOutputs != null)
                validOutcome.AddRange(requiredOnOutputs);

            bool useAdditionalOutputProperties = GetPropertyValue<bool>(component,"UseAdditionalOutputProperties");
            bool getRequiredFromInputData = GetPropertyValue<bool>(component, "GetRequiredFromInputData");

            // Optional outcomes also count, but only when the component derives from
            // DataContentBase<,> and both flags are true.
            if (IsControlDataContentBase(component) && useAdditionalOutputProperties != false && getRequiredFromInputData)
            {
                // get the outcomes mentioned in optional on outputs property & get required from input data only in cased of data controls
                var optionalOnoutputs = GetPropertyValue<string[]>(component, "OptionalOnOutputs");
                requiredOnOutputs = (requiredOnOutputs??new string[]{} )
                .Concat(optionalOnoutputs??new string[]{}) //take the concatinated list of required outputs and optional outputs property values as strings
                .ToArray() ?? new string[] { };
            }            
            if (requiredOnOutputs != null)			
                validOutcome.AddRange(requiredOnOutputs);
            // An outcome that appears in neither list produces an empty array, and no validation
            // runs.
            return validOutcome.Contains(outcomeSenarioName) ? GetValidationIssues(component, value, outcomeSenarioName) : new ValidationIssue[] { };
        }

        public virtual ValidationIssue[] GetValidationIssues(SilverFormComponentBase component, DataPair value, string outcomeSenarioName)
        {
            return value.OutputValue == null ? new[]{ new ValidationIssue(component, String.Format("'{0}' must be specified", value.Name)) } : new ValidationIssue[]{};
        }
    }
}
