/*
 * Holds the designer settings for one custom rule attached to a form. These cover which rule to
 * run, its inputs, trigger events, target controls and outcome filtering, and how missing inputs
 * or rule errors are reported. Every property setter raises PropertyChanged. Some setters also
 * raise the names of properties whose visibility or default text depends on them, so bound editors
 * refresh together. The RuleName setter seeds the two default messages and keeps them in step with
 * the name. GetValidationIssues walks the inputs array and reports two things: inputs that fail
 * validation, and input-data declarations that clash with each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TorveNor;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage;

namespace Decisions.Silverlight.UI.Forms
{
    /// <summary>
    /// The category strings declared here are reused verbatim, misspelling included, by each
    /// PropertyClassification below, so any rename has to change both places to keep them the same.
    /// </summary>
    [Writable]
    [ValidationRules]
    [CategoryClassification(0, new string[] { "Rule Data" })]
    [CategoryClassification(1, new string[] { "Rule Excecution" })]
    [CategoryClassification(3, new string[] { "Advanced" })]
    public class FormCustomRule : INotifyPropertyChanged, IValidationSource, IFormRule
    {
        // Null until the first assignment; the RuleName setter only looks for the old name inside
        // the messages once this is non-null.
        private string ruleName;
        [PropertyClassification(new string[] { "Rule Data" }, 0)]
        [WritableValue]
        [TorveNor.Utilities.validation.Rules.EmptyStringRule]
        public string RuleName
        {
            get
            {
                return this.ruleName;
            }
            set
            {
                // Both regeneration flags are computed from the old name before it is overwritten
                // below; moving the assignment above them would make the checks look for the new
                // name and miss messages still built from the old one.
                bool updateMessages = false;
                // Each message is regenerated only while it still carries the old rule name or was
                // never set, so a message the designer typed by hand survives a rename. Example:
                // renaming "A" to "B" with the message "Missing rule inputs for: A" rewrites it for
                // "B".
                bool updateExceptionMessage = this.ruleExceptionMessage == null || (this.ruleName != null && this.ruleExceptionMessage.Contains(this.ruleName));
                if(this.ruleName != null && this.missingRuleInputsMessage != null && this.missingRuleInputsMessage.Contains(this.ruleName))
                    updateMessages = true;
                // A null message means no default has been generated yet, so the first name
                // assigned seeds it.
                if(this.missingRuleInputsMessage == null)
                    updateMessages = true;
                this.ruleName = value;

                // Assigning null clears the name but leaves both messages as they were, even when
                // flagged. Example: setting "A" on a fresh rule yields "Missing rule inputs for:
                // A" and "Error running rule: A"; editing the exception message to "Oops" and then
                // renaming to "B" rewrites only the missing-inputs message.
                if(updateMessages && value != null)
                {
                    this.missingRuleInputsMessage = "Missing rule inputs for: " + value;
                }
                if(updateExceptionMessage && value != null)
                {
                    this.ruleExceptionMessage = "Error running rule: " + value;
                }

                // There is no equality guard, so all three notifications fire on every assignment,
                // including a same-value one, since either message may have been rewritten.
                this.OnPropertyChanged("RuleName");
                this.OnPropertyChanged("MissingRuleInputsMessage");
                this.OnPropertyChanged("RuleExceptionMessage");
            }
        }
        // Hands IFormRule callers the same array that Inputs holds, so element changes made
        // through it show up in Inputs without any PropertyChanged event.
        FormCustomRuleInput[] IFormRule.RuleInputs
        {
            get
            {
                return this.Inputs;
            }
        }

        // Defaults in effect until the designer sets them; ToString falls back to
        // validationBreakText when no rule name is set.
        private string validationBreakText = "Validation Rule Broken";
        private BreakLevel breakLevel = BreakLevel.Error;

        private string ruleId;
        [TorveNor.Utilities.validation.Rules.EmptyStringRule]
        [FormRulePickerEditor]
        [PropertyClassification(10, "Rule", new string[] { "Rule Data" })]
        [WritableValue]
        public string RuleId
        {
            get
            {
                return this.ruleId;
            }
            set
            {
                // Same-value assignments return early and raise nothing; the string[] setters
                // below have no such guard and notify even when handed the same array again.
                if(this.ruleId == value)
                    return;
                this.ruleId = value;
                this.OnPropertyChanged("RuleId");
            }
        }

        private string[] applyToControls;
        private string[] triggers;
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleTriggerEventSelector,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(60, "Triggers", new string[] { "Rule Data" })]
        public string[] Triggers
        {
            get
            {
                return this.triggers;
            }
            set
            {
                // Stores the caller's array reference as given, so later edits to that array's
                // elements are not announced.
                this.triggers = value;
                this.OnPropertyChanged("Triggers");
            }
        }

        // break text
        [WritableValue]
        [LongTextPropertyEditor(100)]
        [PropertyClassification(20, "Validation Break Text", new string[] { "Rule Data" })]
        public string ValidationBreakText
        {
            get
            {
                return this.validationBreakText;
            }
            set
            {
                if(this.validationBreakText == value)
                    return;
                this.validationBreakText = value;
                this.OnPropertyChanged("ValidationBreakText");
            }
        }
        //break level
        [PropertyClassification(30, "Break Level", new string[] { "Rule Data" })]
        [WritableValue]
        public BreakLevel BreakLevel
        {
            get
            {
                return this.breakLevel;
            }
            set
            {
                if(this.breakLevel == value)
                    return;
                this.breakLevel = value;
                this.OnPropertyChanged("BreakLevel");
            }
        }

        [PropertyClassification(40, "Apply to Controls", new string[] { "Rule Data" })]
        [WritableValue]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleControlsChecklistEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string[] ApplyToControls
        {
            get
            {
                return this.applyToControls;
            }
            set
            {
                this.applyToControls = value;
                this.OnPropertyChanged("ApplyToControls");
            }
        }

        private FormCustomRuleInput[] inputs;
        //inputs
        [PropertyClassification(50, "Inputs", new string[] { "Rule Data" })]
        [ArrayTypeEditor(true, true, false, true, ArraySortOrder.SortByName)]
        [WritableValue]
        public FormCustomRuleInput[] Inputs
        {
            get
            {
                return this.inputs;
            }
            set
            {
                this.inputs = value;
                this.OnPropertyChanged("Inputs");
            }
        }

        // Starts true, so by default the rule is not restricted to the outcomes listed in
        // ProcessForOutcomes.
        private bool processOnAllOutcomes = true;
        [WritableValue]
        [PropertyClassification(new string[] { "Rule Excecution" }, "Run Rule On All Outcomes", 8)]
        public bool ProcessOnAllOutcomes
        {
            get
            {
                return this.processOnAllOutcomes;
            }
            set
            {
                this.processOnAllOutcomes = value;
                this.OnPropertyChanged("ProcessOnAllOutcomes");
                // ProcessForOutcomes names this property in its BooleanPropertyHidden attribute,
                // so its change is raised too, letting listeners re-check it.
                this.OnPropertyChanged("ProcessForOutcomes");
            }
        }

        // Starts false; independent of the outcome settings and raises only its own name.
        private bool processOnFormShow = false;
        [WritableValue]
        [PropertyClassification(new string[] { "Rule Excecution" }, "Run Rule On Form Show", 7)]
        public bool ProcessOnFormShow
        {
            get
            {
                return this.processOnFormShow;
            }
            set
            {
                this.processOnFormShow = value;
                this.OnPropertyChanged("ProcessOnFormShow");
            }
        }

        private string[] processForOutcomes;
        [WritableValue]
        [BooleanPropertyHidden("ProcessOnAllOutcomes")]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleOutcomeChecklistEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(new string[] { "Rule Excecution" }, "Run Rule For Outcomes", 9)]
        public string[] ProcessForOutcomes
        {
            get
            {
                return this.processForOutcomes;
            }
            set
            {
                this.processForOutcomes = value;
                this.OnPropertyChanged("ProcessForOutcomes");
            }
        }
        // Both message fields start null rather than with initializers; the first non-null
        // RuleName fills them with their default text.
        private string missingRuleInputsMessage;
        private string ruleExceptionMessage;
        [PropertyClassification(new string[] { "Advanced" }, "Rule Exception Message", 40)]
        [PropertyHiddenByValue("RuleExceptionBehavior", CustomRuleNonHandledBehavior.Ignore, true)]
        [WritableValue]
        public string RuleExceptionMessage
        {
            get
            {
                return this.ruleExceptionMessage;
            }
            set
            {
                // Text set here replaces a generated default; as long as it omits the current rule
                // name, later renames leave it alone.
                this.ruleExceptionMessage = value;
                this.OnPropertyChanged("RuleExceptionMessage");
            }
        }
        private bool appendRuleException = true;
        [PropertyClassification(new string[] { "Advanced" }, "Append Server Exception Message", 50)]
        [PropertyHiddenByValue("RuleExceptionBehavior", CustomRuleNonHandledBehavior.Ignore, true)]
        [WritableValue]
        public bool AppendRuleException
        {
            get
            {
                return this.appendRuleException;
            }
            set
            {
                if(this.appendRuleException == value)
                    return;
                this.appendRuleException = value;
                this.OnPropertyChanged("AppendRuleException");
            }
        }
        // Starts at ValidationError, while the missing-inputs counterpart starts at
        // ValidationWarn, so the two cases have different defaults.
        private CustomRuleNonHandledBehavior ruleExceptionBehavior = CustomRuleNonHandledBehavior.ValidationError;
        [PropertyClassification(new string[] { "Advanced" }, "Rule Exception Behavior", 30)]
        [WritableValue]
        public CustomRuleNonHandledBehavior RuleExceptionBehavior
        {
            get
            {
                return ruleExceptionBehavior;
            }
            set
            {
                this.ruleExceptionBehavior = value;
                this.OnPropertyChanged("RuleExceptionBehavior");
                // RuleExceptionMessage's PropertyHiddenByValue attribute keys on this property, so
                // its change is raised as well for listeners to re-check it.
                this.OnPropertyChanged("RuleExceptionMessage");
            }
        }

        [PropertyClassification(new string[] { "Advanced" }, "Inputs Missing Message", 20)]
        [PropertyHiddenByValue("MissingRuleInputsBehavior", CustomRuleNonHandledBehavior.Ignore, true)]
        [WritableValue]
        public string MissingRuleInputsMessage
        {
            get
            {
                return this.missingRuleInputsMessage;
            }
            set
            {
                this.missingRuleInputsMessage = value;
                this.OnPropertyChanged("MissingRuleInputsMessage");
            }
        }

        private CustomRuleNonHandledBehavior missingRuleInputsBehavior = CustomRuleNonHandledBehavior.ValidationWarn;
        [PropertyClassification(new string[] { "Advanced" }, "Inputs Missing Behavior", 10)]
        [WritableValue]
        public CustomRuleNonHandledBehavior MissingRuleInputsBehavior
        {
            get
            {
                return this.missingRuleInputsBehavior;
            }
            set
            {
                this.missingRuleInputsBehavior = value;
                this.OnPropertyChanged("MissingRuleInputsBehavior");
                // MissingRuleInputsMessage's PropertyHiddenByValue attribute keys on this
                // property, so its change is raised as well.
                this.OnPropertyChanged("MissingRuleInputsMessage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        // Every setter in the class funnels through here; with no subscribers the call does
        // nothing.
        private void OnPropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        // Prefers a non-empty rule name, then non-blank break text, then the fixed "Custom Rule".
        // Example: with no name and the default text this returns "Validation Rule Broken"; with
        // no name and break text "  " it returns "Custom Rule". A whitespace-only rule name is
        // still returned, since only null and empty are skipped here.
        public override string ToString()
        {
            if(!string.IsNullOrEmpty(this.ruleName))
                return this.ruleName;
            return string.IsNullOrWhiteSpace(this.validationBreakText) ? "Custom Rule" : this.validationBreakText;
        }

        // Returns an empty array, not null, when inputs is null or nothing is wrong. All issues
        // are Error level and point at the Inputs property.
        public ValidationIssue[] GetValidationIssues()
        {
            List<ValidationIssue> issues = new List<ValidationIssue>();
            // Maps each FormInputName to the type description of the first InputData input that
            // used it; later inputs sharing the name are compared against that first one rather
            // than stored.
            Dictionary<string, DataDescription> formDataNames = new Dictionary<string, DataDescription>();
            if(this.inputs != null)
            {
                foreach(FormCustomRuleInput input in this.inputs)
                {
                    // Validity of each input is decided by ValidationEngine; a failing input adds
                    // one issue labelled with its InputName and still goes on to the clash check.
                    if(!ValidationEngine.IsValid(input))
                    {
                        issues.Add(new ValidationIssue(this
                            ,"Input Not Valid: " + input.InputName
                            ,null
                            ,BreakLevel.Error
                            ,"Inputs"));
                    }

                    // Only InputData inputs with a non-null FormInputName take part in the clash
                    // check; Form inputs and unnamed ones are skipped.
                    if(input.InputType == FormCustomRuleInputType.InputData && input.FormInputName != null)
                    {
                        if(formDataNames.ContainsKey(input.FormInputName))
                        {
                            DataDescription proposedType = input.InputDescription;
                            DataDescription existingType = formDataNames[input.FormInputName];
                            // Only type, list-ness and nullability are compared, not the inputs'
                            // own names. Example: input P (single value) and input Q (list of the
                            // same type), both bound to "amount", give one issue naming Q, while a
                            // third input matching P adds nothing.
                            if(proposedType.Type != existingType.Type ||
                                 proposedType.IsList != existingType.IsList ||
                                     proposedType.CanBeNull != existingType.CanBeNull
                               )
                            {
                                issues.Add(new ValidationIssue(this
                                    ,"Input has declared data that is of different type but same name as other inputs: " + input.InputName
                                    ,null
                                    ,BreakLevel.Error
                                    ,"Inputs"));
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
