/*
 * Holds the designer settings for a data flow attached to a form: the flow to run, its inputs and
 * outputs, trigger events, and whether it runs at startup. Through IFormRule it presents FlowId as
 * RuleId and FlowInputs as RuleInputs, so code written against that interface can handle it
 * alongside FormCustomRule. Setters raise PropertyChanged. GetValidationIssues applies the same
 * input checks as FormCustomRule. Each input must pass ValidationEngine, and InputData inputs that
 * share a FormInputName must agree on type, list-ness and nullability.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Decisions.Silverlight.UI.Forms
{
    /// <summary>
    /// The category strings here are reused verbatim, misspelling included, by the
    /// PropertyClassification attributes below.
    /// </summary>
    [Writable]
    [ValidationRules]
    [CategoryClassification(0, new string[] { "Flow Data" })]
    [CategoryClassification(1, new string[] { "Flow Excecution" })]
    [CategoryClassification(3, new string[] { "Advanced" })]
    public class FormDataFlow : INotifyPropertyChanged, IValidationSource, IFormRule
    {
        private string flowName;
        [PropertyClassification(10, "Flow Name", new string[] { "Flow Data" })]
        [WritableValue]
        [TorveNor.Utilities.validation.Rules.EmptyStringRule]
        public string FlowName
        {
            get
            {
                return this.flowName;
            }
            set
            {
                if(flowName == value)
                    return;

                this.flowName = value;
                this.OnPropertyChanged("FlowName");
            }
        }
        // IFormRule sees the flow's id as the rule id and the input array as the rule inputs; both
        // getters return the stored values themselves.
        string IFormRule.RuleId
        {
            get
            {
                return this.FlowId;
            }
        }
        FormCustomRuleInput[] IFormRule.RuleInputs
        {
            get
            {
                return this.FlowInputs;
            }
        }
        private string flowId;
        [PropertyClassification(20, "Flow", new string[] { "Flow Data" })]
        [FormDataFlowPickerEditor]
        [WritableValue]
        [TorveNor.Utilities.validation.Rules.EmptyStringRule]
        public string FlowId
        {
            get
            {
                return flowId;
            }
            set
            {
                if(this.flowId == value)
                    return;

                this.flowId = value;
                this.OnPropertyChanged("FlowId");
            }
        }

        // The field is named inputs while the property is FlowInputs; GetValidationIssues reads
        // the field directly.
        private FormCustomRuleInput[] inputs;
        [PropertyClassification(30, "Flow Inputs", new string[] { "Flow Data" })]
        [WritableValue]
        [ArrayTypeEditor(true, true, false, true, ArraySortOrder.SortByName)]
        public FormCustomRuleInput[] FlowInputs
        {
            get
            {
                return this.inputs;
            }
            set
            {
                this.inputs = value;
                this.OnPropertyChanged("FlowInputs");
            }
        }

        // Outputs are stored and announced but not examined by GetValidationIssues.
        private FormDataFlowOutput[] outputs;
        [WritableValue]
        [PropertyClassification(40, "Flow Outputs", new string[] { "Flow Data" })]
        [ArrayTypeEditor(true, true, false, true, ArraySortOrder.SortByName)]
        public FormDataFlowOutput[] FlowOutputs
        {
            get
            {
                return this.outputs;
            }
            set
            {
                this.outputs = value;
                this.OnPropertyChanged("FlowOutputs");
            }
        }

        private string[] triggers;
        [PropertyClassification(10, "Triggers", new string[] { "Advanced" })]
        [WritableValue]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleTriggerEventSelector,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string[] Triggers
        {
            get
            {
                return this.triggers;
            }
            set
            {
                this.triggers = value;
                this.OnPropertyChanged("Triggers");
            }
        }
        // Starts true; same-value assignments return early without notifying.
        private bool runAtStartup = true;
        [WritableValue]
        [PropertyClassification(20, "Run at Startup", new string[] { "Advanced" })]
        public bool RunAtStartup
        {
            get
            {
                return this.runAtStartup;
            }
            set
            {
                if(this.runAtStartup == value)
                    return;
                this.runAtStartup = value;
                this.OnPropertyChanged("RunAtStartup");
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        // Returns FlowName unless it is null, empty or whitespace, otherwise "Data Flow". Example:
        // a FlowName of "  " shows as "Data Flow".
        public override string ToString()
        {
            if(!string.IsNullOrWhiteSpace(this.flowName))
                return flowName;
            return "Data Flow";
        }

        // Returns an empty array, not null, when there are no inputs or no problems; each input
        // can add one issue for failing validation and one for a type clash.
        public ValidationIssue[] GetValidationIssues()
        {
            List<ValidationIssue> issues = new List<ValidationIssue>();
            // Keyed by FormInputName and holding the description of the first InputData input to
            // use that name; later inputs with the name are compared against it rather than added.
            Dictionary<string, TorveNor.Design.Flow.Mapping.DataDescription> formDataNames = new Dictionary<string, TorveNor.Design.Flow.Mapping.DataDescription>();
            if(this.inputs != null)
            {
                foreach(FormCustomRuleInput input in this.inputs)
                {
                    if(!ValidationEngine.IsValid(input))
                    {
                        issues.Add(new ValidationIssue(this
                            , "Input Not Valid: " + input.InputName
                            , null
                            , BreakLevel.Error
                            , "Inputs"));
                    }

                    if(input.InputType == FormCustomRuleInputType.InputData && input.FormInputName != null)
                    {
                        if(formDataNames.ContainsKey(input.FormInputName))
                        {
                            TorveNor.Design.Flow.Mapping.DataDescription proposedType = input.InputDescription;
                            TorveNor.Design.Flow.Mapping.DataDescription existingType = formDataNames[input.FormInputName];
                            // Example: two inputs bound to "order", one a list and one not, give
                            // one issue naming the second; a third input matching the first adds
                            // nothing.
                            if(proposedType.Type != existingType.Type ||
                                 proposedType.IsList != existingType.IsList ||
                                     proposedType.CanBeNull != existingType.CanBeNull
                               )
                            {
                                issues.Add(new ValidationIssue(this
                                    , "Input has declared data that is of different type but same name as other inputs: " + input.InputName
                                    , null
                                    , BreakLevel.Error
                                    , "Inputs"));
                            }
                        }
                        else
                        {
                            formDataNames[input.FormInputName] = input.InputDescription;
                        }
                    }
                }
            }
            return issues.ToArray();
        }

        public void UpdateFormRuleData()
        {

        }
    }
}
