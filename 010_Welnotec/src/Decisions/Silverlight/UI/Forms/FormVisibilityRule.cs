/*
 * Holds one form visibility rule as property-grid data. Under Rule Data it keeps a name and a rule
 * id, both checked by EmptyStringRule, plus the rule inputs. Under Behavior it keeps the trigger
 * controls, the target controls and the behavior kind, which defaults to HideShow. Every setter
 * raises PropertyChanged, but RuleName and RuleId skip it when the value is unchanged, while the
 * array and behavior setters raise it on each assignment. ToString returns the rule name, or
 * Visibility Rule when none is set.
 */
using System;
using System.ComponentModel;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;

namespace Decisions.Silverlight.UI.Forms
{
    [WritableAttribute]
    [CategoryClassification(20, new string[]{"Rule Data"})]
    [CategoryClassification(10, new string[]{"Behavior"})]
    public sealed class FormVisibilityRule: INotifyPropertyChanged
    {
        #region RuleName Property

        string ruleName;

        [EmptyStringRule]
        [PropertyClassification(10, "Rule Name", new[] { "Rule Data" })]
        [WritableValue]
        public string RuleName
        {
            get
            {
                return this.ruleName;
            }

            set
            {
                // This guard stops a repeated assignment from raising an event; changing null to
                // an empty string still counts as a change.
                if (this.ruleName == value)
                {
                    return;
                }

                this.ruleName = value;
                this.OnPropertyChanged("RuleName");
            }
        }

        #endregion

        #region RuleId Property

        string ruleId;
        [PropertyClassification(20, "Rule", new[] { "Rule Data" })]
        [WritableValue]
        [EmptyStringRule]
        [FormRulePickerEditor]
        public string RuleId
        {
            get
            {
                return this.ruleId;
            }

            set
            {
                // This uses the same guard as RuleName: an equal string raises nothing, and any
                // other value replaces the field and notifies.
                if (this.ruleId == value)
                {
                    return;
                }

                this.ruleId = value;
                this.OnPropertyChanged("RuleId");
            }
        }

        #endregion

        #region ControlsToWatch Property

        string[] controlsToWatch;
        
        // The editor is named by an assembly-qualified string rather than a type reference, so the
        // compiler does not check that this type exists.
        [PropertyClassification(20, "Triggers", new[]{"Behavior"})]
        [WritableValue]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleTriggerEventSelector,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string[] ControlsToWatch
        {
            get
            {
                return this.controlsToWatch;
            }

            set
            {
                // The event fires on every assignment, even of the same array; changing elements
                // inside the current array raises nothing.
                this.controlsToWatch = value;
                this.OnPropertyChanged("ControlsToWatch");
            }
        }

        #endregion

        #region ApplyToControls Property

        string[] applyToControls;
        
        [PropertyClassification(30, "Apply to Controls", new[]{"Behavior"})]
        [WritableValue]
        [FormRuleControlsChecklistEditor(ShowOnlyDataProviders = false)]
        public string[] ApplyToControls
        {
            get
            {
                return this.applyToControls;
            }

            set
            {
                // As with ControlsToWatch, each assignment notifies, and edits to the existing
                // array's elements do not.
                this.applyToControls = value;
                this.OnPropertyChanged("ApplyToControls");
            }
        }

        #endregion

        FormCustomRuleInput[] ruleInputs;
        [PropertyClassification(30, "Rule Inputs", new[] { "Rule Data" })]
        [WritableValue]
        [ArrayTypeEditor(true, true, false, true)]
        public FormCustomRuleInput[] RuleInputs
        {
            get
            {
                return ruleInputs;
            }
            set
            {
                ruleInputs = value;
                OnPropertyChanged("RuleInputs");
            }
        }

        #region Behavior Property

        // New rules start with HideShow, and the setter notifies even when the same kind is
        // assigned again.
        FormVisibilityRuleType behavior = FormVisibilityRuleType.HideShow;

        [WritableValue]
        [PropertyClassification(10, "Behavior", new[] { "Behavior" })]
        public FormVisibilityRuleType Behavior
        {
            get
            {
                return this.behavior;
            }

            set
            {
                this.behavior = value;
                this.OnPropertyChanged("Behavior");
            }
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        // For example, a RuleName of "Hide address" returns that text, and a null or empty
        // RuleName returns Visibility Rule, so the result is never empty.
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ruleName))
            {
                return ruleName;
            }
            return "Visibility Rule";
        } 
    }
}
