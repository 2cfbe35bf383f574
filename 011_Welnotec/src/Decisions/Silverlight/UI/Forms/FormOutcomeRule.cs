/*
 * Configures an outcome rule that points to a rule by id and carries its input mappings. It acts
 * as an IFormRule and as a validation source. It declares no triggers, and IFormRule.RuleInputs
 * returns the Inputs array itself. GetValidationIssues runs ValidationEngine on each input and
 * reports one Error against the "Inputs" property for every invalid one. UpdateFormRuleData has an
 * empty body.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Decisions.Silverlight.UI.Forms
{
    [Writable]
    public sealed class FormOutcomeRule : INotifyPropertyChanged, IValidationSource, IFormRule
    {
        FormCustomRuleInput[] IFormRule.RuleInputs 
        {
            get { return this.Inputs; }
        }

        string[] IFormRule.Triggers
        {
            // A fresh empty array is returned each time, so callers never get null here.
            get { return new string[0]; }
        }
        
        private string ruleName;
        private string ruleId;
        private FormCustomRuleInput[] inputs;

        [EmptyStringRule]
        [WritableValue]
        [PropertyClassification(new string[] { "Rule Data" }, 0)]
        public string RuleName
        {
            get { return this.ruleName; }
            set
            {
                if (this.ruleName == value) return;
                this.ruleName = value;
                this.OnPropertyChanged("RuleName");
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Rule", "Rule Data")]
        [EmptyStringRule]
        [ FormRulePickerEditorAttribute]
        public string RuleId 
        {
            get { return this.ruleId; }

            set
            {
                if (this.ruleId == value) return;

                this.ruleId = value;

                this.OnPropertyChanged("RuleId");
            }
        }
        
        [ArrayTypeEditor(true, true, false, true, ArraySortOrder.Alphabetical)]
        [PropertyClassification(50, "Inputs","Rule Data" )]
        [WritableValue]
        public FormCustomRuleInput[] Inputs
        {
            get { return this.inputs; }
            
            // Unlike the string setters, this raises PropertyChanged on every assignment, even
            // when the same array is set again.
            set
            {
                this.inputs = value;
                this.OnPropertyChanged( "Inputs" );
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public override string ToString()
        {
            // Null or empty names fall back to the fixed label.
            if (!string.IsNullOrEmpty(this.ruleName))
                return this.ruleName;

            return "Outcome Rule";
        }

        #region IValidationSource Members

        public ValidationIssue[] GetValidationIssues()
        {
            List<ValidationIssue> issues = new List<ValidationIssue>();
            Dictionary<string,DataDescription> added = new Dictionary<string, DataDescription>();
            // A null Inputs array produces no issues and an empty result.
            if ( this.inputs != null )
            {
                foreach(FormCustomRuleInput input in this.inputs)
                {
                    // Each invalid input gives its own issue. For example, invalid inputs named A
                    // and B yield "Input Not Valid: A" and "Input Not Valid: B".
                    if (!ValidationEngine.IsValid(input))
                    {
                        issues.Add( new ValidationIssue(this, "Input Not Valid: " + input.InputName, null, BreakLevel.Error,"Inputs"));
                    }
                }
            }
            return issues.ToArray();
        }

        #endregion

        #region IFormRule Members


        /// <summary>
        /// Has no body; FormOutcomeRuleGroup still calls it on each of its rules.
        /// </summary>
        public void UpdateFormRuleData()
        {
            
        }

        #endregion
    }
}
