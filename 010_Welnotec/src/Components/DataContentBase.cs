/*
 * Holds the designer-side data settings shared by form components that bind a named value of type
 * DT: static or output-only input, a default value, rules to run on change, and how outcome paths
 * are classed. Outcome paths fall into required, optional and not-used sets. The required and
 * optional setters strip new entries out of the other set, and the not-used set is computed as
 * OutcomePaths minus both. Read and Save handle only the two stored arrays, after letting the base
 * class process the stream first.
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Utilities;
using System.Linq;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ComponentModel;

namespace Welnotec.Components
{
    [Writable]
    public abstract class DataContentBase<CT, DT> : ContentBase<CT>
    {
        #region Data Type
        private bool staticInput = false;
        [WritableValue]
        [PropertyClassification(0, "Static Input", new[] { "Data" })]
        public virtual bool StaticInput { 
            get {
                return staticInput;
            }
            set 
            {
                ChangeProperty(ref staticInput, value, "StaticInput", "InputData");
            } 
        }


        private string dataName;
        [WritableValue]
        [PropertyClassification(1, "Data Name", new[] { "Data" })]
        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string DataName { 
            get {
                return dataName;
            }
            set {
                // DataName is also the source of VariableName, and InputData and OutcomeScenarios
                // are listed with it in the ChangeProperty call.
                ChangeProperty(ref dataName, value, "DataName","InputData","OutcomeScenarios");
            } 
        }

        private bool outputOnly = false;
        [WritableValue]
        [PropertyClassification(2, "Output only", new[] { "Data" })]
        public virtual bool OutputOnly { 
            get {
                return outputOnly;
            }
            set {
                ChangeProperty(ref outputOnly, value, "OutputOnly", "InputData");
            } 
        }


        private DT defaultValue = default(DT);
        [PropertyClassification(2, "Default Value", new[] { "Common" })]
        [WritableValue]
        public virtual DT DefaultValue { 
            get {
                return this.defaultValue;
            }
            // There is no equality check here, so every assignment raises DefaultValue change,
            // even with an unchanged value.
            set {
                this.defaultValue = value;
                OnPropertyChanged("DefaultValue");
            } 
        }

        #region Scenarios
        private string [] requiredOnOutputs;
        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new[] { "Data" })]
        public string[] RequiredOnOutputs
        {
            get
            {
                return requiredOnOutputs;
            }
            set
            {
                // Returning early on an equal array ends the chain of calls between this setter
                // and OptionalOnOutputs. Example: assigning ["A"] while optional is ["A","B"] sets
                // optional to ["B"]. That setter finds no "B" in required, so its length check
                // matches and nothing is reassigned.
                if (ArrayUtilities.AreEqual(requiredOnOutputs, value))
                    return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");

                // A null optional set is treated as empty, so a null array never reaches the List
                // constructor.
                List<string> options = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string path in this.requiredOnOutputs ?? new string[0])
                {
                    if (options.Contains(path))
                        options.Remove(path);
                }
                // Comparing lengths detects whether any path was removed, so OptionalOnOutputs is
                // reassigned, with its own notifications, only when the sets overlapped.
                if ((this.optionalOnOutputs ?? new string[0]).Length != options.Count)
                    this.OptionalOnOutputs = options.ToArray();


                // The not-used list and OutcomeScenarios depend on both sets, so listeners are
                // told to re-read them after any change.
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        private string[] optionalOnOutputs;
        [StringList("OutcomePaths")]
        [PropertyClassification(4, "Optional Outcome Scenarios", new[] { "Data" })]
        public string[] OptionalOnOutputs
        {
            get
            {
                return optionalOnOutputs;
            }
            set
            {
                if (ArrayUtilities.AreEqual(optionalOnOutputs, value))
                    return;

                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                // UseAdditionalOutputProperties is derived only from the optional set, so it is
                // notified here and not in the required setter.
                this.OnPropertyChanged("UseAdditionalOutputProperties");

                List<string> required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                foreach (string path in this.optionalOnOutputs ?? new string[0])
                {
                    if (required.Contains(path))
                        required.Remove(path);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != required.Count)
                    this.RequiredOnOutputs = required.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }


        [StringList("OutcomePaths")]
        [PropertyClassification(5, "Not Used Outcome Scenarios", new[] { "Data" })]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Example: sorted paths A, B, C with required [A] and optional [C] give [B]. The
                // result follows the sorted order of OutcomePaths.
                string[] usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0]).ToArray();
                return (this.OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Assigning a list only removes those paths from the required and optional sets.
                // Paths absent from the value are left where they are, and none is added to any
                // set.
                List<string> required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                List<string> optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string path in value ?? new string[0])
                {
                    if (required.Contains(path))
                        required.Remove(path);
                    if (optional.Contains(path))
                        optional.Remove(path);
                }
                // Each set is reassigned only if it shrank. Those setters then rerun their own
                // cross-removal and notifications.
                if ((this.requiredOnOutputs ?? new string[0]).Length != required.Count)
                    this.RequiredOnOutputs = required.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != optional.Count)
                    this.OptionalOnOutputs = optional.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyHidden]
        public bool UseAdditionalOutputProperties
        {
            // True only when at least one optional path exists. Both GetRequiredFromInputData and
            // VariableName use it in their visibility attributes.
            get { return this.optionalOnOutputs != null && this.optionalOnOutputs.Length > 0; }
        }

        private bool getRequiredFromInputData = false;
        [WritableValue]
        [PropertyClassification(6, "Get required from input data", new[] { "Data" })]
        [PropertyHiddenByValue("UseAdditionalOutputProperties", false, true)]
        public bool GetRequiredFromInputData
        {
            get
            {
                return getRequiredFromInputData;
            }
            set
            {
                if (value != getRequiredFromInputData)
                {
                    getRequiredFromInputData = value;
                    OnPropertyChanged("GetRequiredFromInputData");
                }
            }
        }

        
        #endregion

        [PropertyHiddenByValue("UseAdditionalOutputProperties",false,true)]
        [PropertyClassification(7, "Variable name", new[] { "Data" })]
        [PropertyHiddenByValue("GetRequiredFromInputData", false, true)]
        [PropertyEditor("Welnotec.Editors.DisplayStringEditor, Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string VariableName { 
            get {
                // Falls back to "name" only when DataName is null; an empty DataName is returned
                // as is. The setter discards values, so this property is display-only.
                return DataName ?? "name";
            }
            set { }
        }


        private string valueRequiredMessage;
        [WritableValue]
        [PropertyHidden]
        public string ValueRequiredMessage { 
            get 
            {
                return valueRequiredMessage; 
            }
            set { 
                valueRequiredMessage = value;
                OnPropertyChanged("ValueRequiredMessage");
            }
        } 
        #endregion

        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            // The fields are assigned directly, bypassing the setters, so loading neither triggers
            // cross-removal between the sets nor raises change notifications.
            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);

            // These keys must match the ones Read uses, or the scenario sets will come back null.
            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
        }

        #region IPropertyProvider
        private string[] paths;
        [PropertyHidden]
        public string[] Paths
        {
            set
            {
                this.paths = value;
                OnPropertyChanged("Paths");
            }
            get
            {
                // Never returns null; an unset value reads as an empty array.
                return paths ?? new string[0];
            }
        }

        #endregion

        #region Scenarios

        private string[] outcomePaths;
        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                FillOutcomePaths();
                // Each call returns a new array sorted with the default string comparer, or an
                // empty one when nothing is stored. The setter ignores its value.
                return (outcomePaths ?? new string[0]).OrderBy(k => k).ToArray();
            }
            set { }
        }

        public void FillOutcomePaths()
        {
        }

        #endregion


        [WritableValue]
        [PropertyHiddenByValue("FormHasRules", false, true)]
        [PropertyClassification(8, "Run Rules On Change", new[] { "Data" })]
        [StringList("AllRules")]
        public string[] RunCustomRulesOnValueChange
        {
            get
            {
                // When SupportsValidationRules is false this reports an empty array, but the
                // setter still stores rules in validationRules.
                return this.SupportsValidationRules ? validationRules:new string[0];
            }
            set
            {
                validationRules = value;
                OnPropertyChanged("RunCustomRulesOnValueChange");
            }
        }

        private string[] validationRules;

        /// <summary>
        /// Virtual so that subclasses can turn the rule list off; here it returns true.
        /// </summary>
        [PropertyHidden]
        public virtual bool SupportsValidationRules { get { return true; } }
    }
}
