/*
 * Groups outcome rules under one named outcome path with a list of triggers, and presents the
 * whole group as a single IFormRule. RuleInputs gathers the inputs of all contained rules into one
 * array. UpdateFormRuleData forwards to each rule, and RuleId returns a fixed non-empty string
 * instead of an id of its own. GroupName and OutcomePath raise PropertyChanged only on change,
 * while the array setters raise it on every assignment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Forms
{
    [Writable]
    [CategoryClassification(10, "Rule Group Data")]
    [CategoryClassification(20, "Rule Data")]
    public sealed class FormOutcomeRuleGroup : INotifyPropertyChanged, IFormRule
    {
        FormCustomRuleInput[] IFormRule.RuleInputs
        {
            get
            {
                // Null Rules and null per-rule inputs are skipped. Rules with 2 and 3 inputs give
                // a 5-element array, ordered by rule and then by each rule's own order. Duplicates
                // are kept.
                List<FormCustomRuleInput> inputs = new List<FormCustomRuleInput>();
                foreach(FormOutcomeRule rule in this.Rules ?? new FormOutcomeRule[0])
                {
                    inputs.AddRange(( (IFormRule)rule ).RuleInputs ?? new FormCustomRuleInput[0]);
                }
                return inputs.ToArray();
            }
        }

        void IFormRule.UpdateFormRuleData()
        {
            // A null Rules array makes this a no-op.
            foreach(FormOutcomeRule rule in this.Rules ?? new FormOutcomeRule[0])
            {
                rule.UpdateFormRuleData();
            }
        }

        string IFormRule.RuleId
        {
            // The group has no rule of its own, so a constant non-empty value is returned.
            get { return "dummy. cannot be empty."; }
        }
        
        private string name;
        private string outcomePath;
        private string[] triggers;
        private FormOutcomeRule[] rules;
        [EmptyStringRule]
        [WritableValue]
        [TorveNor.Design.Properties.PropertyClassification( 10, "Group Name", "Rule Group Data" )]
        public string GroupName
        {
            get { return this.name; }
            set
            {
                if (this.name == value) return;

                this.name = value;

                this.OnPropertyChanged("GroupName");
            }
        }

        [PropertyClassification(20, "Outcome Path", "Rule Group Data")]
        [WritableValue]
        [EmptyStringRule]
        public string OutcomePath
        {
            get { return this.outcomePath; }
            set
            {
                if (this.outcomePath == value) return;

                this.outcomePath = value;

                this.OnPropertyChanged("OutcomePath");
            }
        }

        [PropertyClassification(30, "Triggers", "Rule Group Data")]
        [WritableValue]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleTriggerEventSelector,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string[] Triggers
        {
            get { return this.triggers; }
            set
            {
                // The event is raised even when the same array is assigned again.
                this.triggers = value;
                this.OnPropertyChanged("Triggers");
            }
        }

        [TorveNor.Design.Properties.PropertyClassification( 10, "Rules", "Rule Data" )]
        [WritableValue]
        public FormOutcomeRule[] Rules
        {
            get { return this.rules; }
            set
            {
                this.rules = value;
                this.OnPropertyChanged("Rules");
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
            // IsNullOrWhiteSpace treats "  " as blank. Name "Approve" and path "Done" give
            // "Approve: Done". A blank name with path "Done" gives "OUT: Done", and both blank
            // give the fixed label.
            if ( !string.IsNullOrWhiteSpace( this.name ) )
            {
                return string.Format( "{0}: {1}", this.name, this.outcomePath );
            }
            if ( !string.IsNullOrWhiteSpace( this.outcomePath ) )
            {
                return string.Format( "OUT: {0}", this.outcomePath );
            }
            return "Outcome Rule Group";
        }
    }
}
