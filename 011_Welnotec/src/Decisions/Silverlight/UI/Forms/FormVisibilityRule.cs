/*
 * Configures a rule that applies a visibility behavior to a chosen set of controls, using a rule
 * picked by id and its input mappings. As an IFormRule, its triggers are the ControlsToWatch list,
 * exposed through an explicit interface member that is hidden from the editor. The public RuleId
 * and RuleInputs properties satisfy the matching IFormRule members directly. Behavior starts as
 * HideShow. RuleName and RuleId raise PropertyChanged only on change, while the array properties
 * and Behavior raise it on every set.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using System;
using System.ComponentModel;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Decisions.Silverlight.UI.Forms
{
    [Writable]
    [CategoryClassification(10, "Behavior")]
    [CategoryClassification(20, "Rule Data")]
    public sealed class FormVisibilityRule : INotifyPropertyChanged, IFormRule
    {
        [PropertyHidden]
        string[] IFormRule.Triggers
        {
            // Returns the same array instance as ControlsToWatch, so it is null until controls are
            // set.
            get { return this.ControlsToWatch; }
        }
        
        private string ruleName;
        private string ruleId;
        /// <summary>
        /// New rules start with HideShow, so a behavior is in place before it is edited.
        /// </summary>
        private FormVisibilityRuleType behavior = FormVisibilityRuleType.HideShow;
        private string[] controlsToWatch;
        private string[] applyToControls;
        private FormCustomRuleInput[] ruleInputs;

        [PropertyClassification(10, "Rule Name", "Rule Data")]
        [EmptyStringRule]
        [WritableValue]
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
        [EmptyStringRule]
        [FormRulePickerEditor]
        [PropertyClassification( 20,  "Rule",  "Rule Data" )]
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

        [TorveNor.Design.Properties.PropertyClassification( 20, "Triggers", "Behavior" )]
        [WritableValue]
        [TorveNor.Design.Properties.PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleTriggerEventSelector,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string[] ControlsToWatch
        {
            get { return this.controlsToWatch; }
            set
            {
                // No equality check is made, so every assignment notifies, including setting the
                // same array again.
                this.controlsToWatch = value;
                this.OnPropertyChanged("ControlsToWatch");
            }
        }

        /// <summary>
        /// The checklist editor is set to list all controls, not only data providers.
        /// </summary>
        [FormRuleControlsChecklistEditor( ShowOnlyDataProviders = false )]
        [PropertyClassification( 30, "Apply to Controls", "Behavior" )]
        [WritableValue]
        public string[] ApplyToControls
        {
            get { return this.applyToControls; }
            set
            {
                this.applyToControls = value;
                this.OnPropertyChanged("ApplyToControls");
            }
        }

        [PropertyClassification( 30, "Rule Inputs", "Rule Data" )]
        [WritableValue]
        [ArrayTypeEditor(true, true, false, true, ArraySortOrder.Alphabetical)]
        public FormCustomRuleInput[] RuleInputs
        {
            get { return this.ruleInputs; }
            set
            {
                this.ruleInputs = value;
                this.OnPropertyChanged("RuleInputs");
            }
        }

        [TorveNor.Design.Properties.PropertyClassification( 10, "Behavior", "Behavior" )]
        [WritableValue]
        public FormVisibilityRuleType Behavior
        {
            get { return this.behavior; }
            set
            {
                // Raises the event even when the same behavior is assigned again.
                this.behavior = value;
                this.OnPropertyChanged("Behavior");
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

            return "Visibility Rule";
        }

        #region IFormRule Members


        /// <summary>
        /// Has no body, so nothing is refreshed when the form rule data is updated.
        /// </summary>
        public void UpdateFormRuleData()
        {
            
        }

        #endregion
    }
}
