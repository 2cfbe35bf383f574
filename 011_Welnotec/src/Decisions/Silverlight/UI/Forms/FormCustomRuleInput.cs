/*
 * Describes one input handed to a form rule or data flow. Its type description lives in four
 * hidden fields. InputType chooses where the value comes from: form data named by FormDataName, or
 * input data named by FormInputName. Changing InputType re-raises the two Hide flags that the
 * BooleanPropertyHidden attributes reference, so only the field for the chosen source is shown,
 * and GetValidationIssues checks exactly that field. Read and Save persist just the run-on-change
 * flag by hand.
 */
using System;
using System.ComponentModel;
using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties.Attributes;

namespace Decisions.Silverlight.UI.Forms
{
    [Writable]
    [ValidationRules]
    public class FormCustomRuleInput : INotifyPropertyChanged, IValidationSource, IWritable
    {
        /// <summary>
        /// These four hidden fields make up the type description; their setters raise no events, so
        /// only the InputDescription setter notifies listeners, under the name InputName.
        /// </summary>
        private DecisionsType iType;
        [WritableValue]
        [PropertyHidden]
        public DecisionsType IType
        {
            get
            {
                return this.iType;
            }
            set
            {
                this.iType = value;
            }
        }

        private string iName;
        [PropertyHidden]
        [WritableValue]
        public string IName
        {
            get
            {
                return this.iName;
            }
            set
            {
                this.iName = value;
            }
        }

        private bool isList;
        [PropertyHidden]
        [WritableValue]
        public bool IsList
        {
            get
            {
                return this.isList;
            }
            set
            {
                this.isList = value;
            }
        }
        private bool canBeNull;
        [WritableValue]
        [PropertyHidden]
        public bool CanBeNull
        {
            get
            {
                return this.canBeNull;
            }
            set
            {
                this.canBeNull = value;
            }
        }

        [PropertyClassification(new string[] { "Input Data" }, 0)]
        [ReadonlyEditor]
        [WritableValue]
        public string InputName
        {
            // Rebuilt from the four type fields on every read, so the empty setter below discards
            // anything assigned.
            get
            {
                return this.InputDescription == null ? "Not Defined" : this.InputDescription.ToString();
            }
            set
            {

            }
        }
        /// <summary>
        /// Builds the description under FormInputName instead of the stored iName, keeping type,
        /// list and null flags. It returns null for Form inputs and for a blank FormInputName.
        /// Example: stored name "x" with FormInputName "total" gives a description named "total".
        /// </summary>
        public DataDescription GetInputForFormInput()
        {
            if(this.InputType == FormCustomRuleInputType.Form || string.IsNullOrWhiteSpace(this.FormInputName))
                return null;

            return new DataDescription(iType, this.FormInputName, this.isList, this.canBeNull, false);
        }
        [PropertyHidden]
        public DataDescription InputDescription
        {
            get
            {
                // A new DataDescription is built on each read, so setting properties on the
                // returned object does not write back to this input's fields.
                return new DataDescription(iType, iName, isList, canBeNull, false);
            }
            set
            {
                // A null value leaves all four fields unchanged but still raises InputName.
                if(value != null)
                {
                    this.iType = value.Type;
                    this.iName = value.Name;
                    this.isList = value.IsList;
                    this.canBeNull = value.CanBeNull;
                }
                this.OnPropertyChanged("InputName");
            }
        }

        
        private FormCustomRuleInputType inputType;
        [PropertyClassification(new string[] { "Input Data" }, 1)]
        [WritableValue]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleInputTypeEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public FormCustomRuleInputType InputType
        {
            get
            {
                return this.inputType;
            }
            set
            {
                if(this.inputType == value)
                    return;
                this.inputType = value;
                this.OnPropertyChanged("InputType");
                // HideFormData and HideInputData are computed from InputType, so both are raised
                // on every real change.
                this.OnPropertyChanged("HideFormData");
                this.OnPropertyChanged("HideInputData");
            }
        }
        /// <summary>
        /// True for every type except Form; FormDataName and RunOnValueChanged reference it through
        /// BooleanPropertyHidden.
        /// </summary>
        public bool HideFormData
        {
            get
            {
                return this.InputType != FormCustomRuleInputType.Form;
            }
        }


        private string formDataName;
        [BooleanPropertyHidden("HideFormData")]
        [WritableValue]
        [PropertyClassification(new string[] { "Input Data" }, 2)]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleDataSelectorEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string FormDataName
        {
            get
            {
                return this.formDataName;
            }
            set
            {
                if(this.formDataName == value)
                    return;
                this.formDataName = value;
                this.OnPropertyChanged("FormDataName");
            }
        }
        /// <summary>
        /// Carries no WritableValue attribute; Read and Save store it under "runOnChanged" instead.
        /// </summary>
        private bool runOnValueChanged = true;
        [BooleanPropertyHidden("HideFormData")]
        [PropertyClassification(new string[] { "Run When Value Changes" }, 3)]
        public virtual bool RunOnValueChanged
        {
            get
            {
                return runOnValueChanged;
            }
            set
            {
                if(this.runOnValueChanged == value)
                    return;
                this.runOnValueChanged = value;
                this.OnPropertyChanged("RunOnValueChanged");
            }
        }

        /// <summary>
        /// True for every type except InputData; FormInputName references it through
        /// BooleanPropertyHidden.
        /// </summary>
        public bool HideInputData
        {
            get
            {
                return this.InputType != FormCustomRuleInputType.InputData;
            }
        }

        private string formInputName;
        [BooleanPropertyHidden("HideInputData")]
        [PropertyClassification(new string[] { "Input Data" }, 3)]
        [WritableValue]
        public string FormInputName
        {
            get
            {
                return this.formInputName;
            }
            set
            {
                if(this.formInputName == value)
                    return;
                this.formInputName = value;
                this.OnPropertyChanged("FormInputName");
            }
        }
        /// <summary>
        /// Falls back to "Not specified" only when InputName is blank.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(this.InputName) ? "Not specified" : this.InputName;
        }
        /// <summary>
        /// Returns at most one issue, and null rather than an empty array when nothing is wrong, so
        /// callers must handle null. Form inputs need FormDataName and InputData inputs need
        /// FormInputName; the issue names the property that is missing.
        /// </summary>
        public ValidationIssue[] GetValidationIssues()
        {
            if(this.inputType == FormCustomRuleInputType.Form && string.IsNullOrWhiteSpace(this.formDataName))
                return new ValidationIssue[] {new ValidationIssue(this, "Form Data Name must be supplied", null, BreakLevel.Error, "FormDataName")};

            if(inputType == FormCustomRuleInputType.InputData && string.IsNullOrWhiteSpace(this.formInputName))
                return new ValidationIssue[] { new ValidationIssue(this, "Input Data Name must be supplied", null, BreakLevel.Error, "FormInputName") };

            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            // A stream without the key yields true, the same value as the field initializer.
            if(stream.ContainsValue("runOnChanged"))
                this.runOnValueChanged = stream.GetValue<bool>("runOnChanged");
            else
                this.runOnValueChanged = true;

        }
        public void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
        {
            // Writes only this flag, under the key Read looks for; changing one key without the
            // other makes Read fall back to true.
            stream.Add("runOnChanged", this.runOnValueChanged);
        }
    }
}
