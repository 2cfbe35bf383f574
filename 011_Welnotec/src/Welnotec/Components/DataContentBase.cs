/*
 * Generic base for form controls that show a value of type DT and pass it in and out of form data
 * under DataName. Subclasses implement GetValue and SetValue. ConsumeData pushes incoming data or
 * DefaultValue into the control through SetValue, while the ProduceData overloads read it back
 * through GetValue for outcome paths the designer listed as required or optional. InputData and
 * OutcomeScenarios describe those inputs and outputs to the designer, unwrapping Nullable<T> to
 * its inner type. The required, optional and not-used lists are kept in step by their setters,
 * which move paths between them.
 */
using Decisions.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor;
using Decisions.Loraton.Configurable;
using TorveNor.Utilities;
using Decisions.Reusable.Composites;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Controls.Data;
using TorveNor.Design.Flow.Mapping;
using Welnotec.Designers.Forms.Editors;
using System.ComponentModel;

namespace Welnotec.Components
{
    [Writable]
    public abstract class DataContentBase<CT, DT>: ContentBase<CT>, ISilverFormDataProducerEx, ISilverFormDataConsumer
    {
        private bool staticInput = false;
        private string dataName;
        private bool outputOnly = false;
        /// <summary>
        /// Outcome paths on which the value is produced. The setters remove from the other list any
        /// entries the new list contains, though Read and ConsumeData assign these fields directly.
        /// </summary>
        private string[] requiredOnOutputs = null;
        private string[] optionalOnOutputs = null;
        private string valueRequiredMessage = null;
        private bool getRequiredFromInputData = false;
        private DT defaultValue;
        private string[] paths;
        private string[] outcomePaths;
        private string[] validationRules;

        /// <summary>
        /// Reads the control's current value; called by both ProduceData overloads.
        /// </summary>
        protected abstract DT GetValue();
        /// <summary>
        /// Pushes a value into the control; called from ConsumeData with converted input data or
        /// with DefaultValue.
        /// </summary>
        protected abstract void SetValue(DT value);

        /// <summary>
        /// Only the two outcome lists are read and written by key here, so Read must use the same
        /// keys as Save. Read sets the fields directly, so no notifications fire and no overlap
        /// between the lists is removed.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);

            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
        }

        [PropertyClassification(0, "Static Input", "Data")]
        [WritableValue]
        public virtual bool StaticInput
        {
            get { return staticInput; }
            set
            {
                // InputData is named along with the property because InputData returns null while
                // this flag is set.
                ChangeProperty(ref staticInput, value, "StaticInput", "InputData");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Data Name", "Data")]
        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string DataName
        {
            get { return dataName; }
            set
            {
                // InputData and OutcomeScenarios are named too, since both build their
                // descriptions from DataName.
                ChangeProperty<string>(ref dataName, value, "DataName", "InputData", "OutcomeScenarios");
            }
        }

        [PropertyClassification(2, "Output only", "Data")]
        [WritableValue]
        public virtual bool OutputOnly
        {
            get { return outputOnly; }
            set
            {
                ChangeProperty(ref outputOnly, value, "OutputOnly", "InputData");
            }
        }

        [PropertyClassification(2, "Default Value", "Common")]
        [WritableValue]
        public virtual DT DefaultValue
        {
            get { return defaultValue; }
            set
            {
                defaultValue = value;
                OnPropertyChanged("DefaultValue");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", "Data")]
        public string[] RequiredOnOutputs
        {
            get
            {
                return requiredOnOutputs;
            }
            set
            {
                // Equal arrays return early, which also ends the exchange with OptionalOnOutputs
                // once neither list changes.
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
                    return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");

                // Entries now required are dropped from the optional list, which is reassigned
                // through its setter only when something was removed. Example: with optional [Ok,
                // Cancel], setting required to [Ok] makes optional [Cancel]. That setter then
                // finds nothing in required to drop, so it does not call back.
                List<string> optionalRes = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string added in this.requiredOnOutputs ?? new string[0])
                    if (optionalRes.Contains(added))
                        optionalRes.Remove(added);
                if ((this.optionalOnOutputs ?? new string[0]).Length != optionalRes.Count)
                    this.OptionalOnOutputs = optionalRes.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(4, "Optional Outcome Scenarios", "Data")]
        public string[] OptionalOnOutputs
        {
            get
            {
                return optionalOnOutputs;
            }
            set
            {
                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
                    return;
                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                // UseAdditionalOutputProperties depends only on this list, so its change is raised
                // here.
                this.OnPropertyChanged("UseAdditionalOutputProperties");

                // Mirror of the RequiredOnOutputs setter: paths made optional are removed from the
                // required list.
                List<string> reqRes = new List<string>(this.requiredOnOutputs ?? new string[0]);
                foreach (string added in this.optionalOnOutputs ?? new string[0])
                    if (reqRes.Contains(added))
                        reqRes.Remove(added);
                if ((this.requiredOnOutputs ?? new string[0]).Length != reqRes.Count)
                    this.RequiredOnOutputs = reqRes.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(5, "Not Used Outcome Scenarios", "Data")]
        [StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs
        {
            // Returns the paths from OutcomePaths that appear in neither list, in OutcomePaths'
            // sorted order.
            get
            {
                string[] usedPaths = (this.optionalOnOutputs ?? new string[0])
                    .Concat(this.requiredOnOutputs ?? new string[0])
                    .ToArray();
                return (OutcomePaths ?? new string[0])
                    .Where(p => !usedPaths.Contains(p))
                    .ToArray();
            }
            set
            {
                // Assigning a path here takes it out of both lists. Paths in neither list are
                // ignored, and paths left out of value are not moved back. Example: with required
                // [A, B], setting not-used to [B] makes required [A].
                List<string> reqRes = new List<string>(this.requiredOnOutputs ?? new string[0]);
                List<string> optRes = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string v in value ?? new string[0])
                {
                    if (reqRes.Contains(v))
                        reqRes.Remove(v);
                    if (optRes.Contains(v))
                        optRes.Remove(v);
                }

                if ((this.requiredOnOutputs ?? new string[0]).Length != reqRes.Count)
                    this.RequiredOnOutputs = reqRes.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != optRes.Count)
                    this.OptionalOnOutputs = optRes.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyHidden]
        public bool UseAdditionalOutputProperties
        {
            get
            {
                // True only when at least one optional path exists. GetRequiredFromInputData and
                // VariableName tie their designer visibility to it.
                return optionalOnOutputs != null && optionalOnOutputs.Length > 0;
            }
        }

        [PropertyClassification(6, "Get required from input data", "Data")]
        [WritableValue]
        [PropertyHiddenByValue("UseAdditionalOutputProperties", false)]
        public bool GetRequiredFromInputData
        {
            get { return getRequiredFromInputData; }
            set
            {
                if (value != getRequiredFromInputData)
                {
                    getRequiredFromInputData = value;
                    OnPropertyChanged("GetRequiredFromInputData");
                }
            }
        }

        [PropertyEditor("Welnotec.Editors.DisplayStringEditor, Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyHiddenByValue("GetRequiredFromInputData", false)]
        [PropertyHiddenByValue("UseAdditionalOutputProperties", false)]
        [PropertyClassification(7, "Variable name", "Data")]
        public string VariableName
        {
            // Display-only: it mirrors DataName and falls back to "name" when DataName is null.
            // The setter discards assignments.
            get => DataName ?? "name";
            set
            {
            }
        }

        [PropertyHidden]
        [WritableValue]
        public string ValueRequiredMessage
        {
            get { return valueRequiredMessage; }
            set
            {
                valueRequiredMessage = value;
                OnPropertyChanged("ValueRequiredMessage");
            }
        }

        [PropertyHidden]
        public string[] Paths
        {
            get
            {
                // Readers never get null; an unset list reads as empty.
                return paths ?? new string[0];
            }
            set
            {
                paths = value;
                OnPropertyChanged("Paths");
            }
        }

        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                FillOutcomePaths();

                // Returns a sorted copy, which is empty when the backing field is null. The setter
                // discards assignments.
                return (outcomePaths ?? new string[0])
                    .OrderBy(k => k)
                    .ToArray();
            }
            set
            {
            }
        }

        [PropertyHidden]
        public virtual bool SupportsValidationRules { get { return true; } }

        [PropertyClassification(8, "Run Rules On Change", "Data")]
        [WritableValue]
        [StringList("AllRules")]
        [PropertyHiddenByValue("FormHasRules", false)]
        public string[] RunCustomRulesOnValueChange
        {
            get
            {
                // When SupportsValidationRules returns false, readers get an empty array while the
                // stored rules stay untouched.
                return SupportsValidationRules ?
                    this.validationRules :
                   new string[0];
            }
            set
            {
                this.validationRules = value;
                this.OnPropertyChanged("RunCustomRulesOnValueChange");
            }
        }

        public virtual SilverFormEvent[] ProvidedEvents => new SilverFormEvent[]
        {
            SilverFormEvents.ValueChanged,
            SilverFormEvents.Exit
        };

        public void FillOutcomePaths()
        {
        }

        /// <summary>
        /// Returns an entry only when DataName is not blank, outcomePath is listed in
        /// RequiredOnOutputs or OptionalOnOutputs, and GetValue returns non-null. Example: with
        /// DataName Age, required [Submit] and value 30, Submit gives {Age: 30} and Cancel gives an
        /// empty dictionary.
        /// </summary>
        public virtual Dictionary<string, object> ProduceData(string outcomePath)
        {
            Dictionary<string, object> dct = new Dictionary<string, object>();
            if (!string.IsNullOrWhiteSpace(DataName) && (
                ((this.RequiredOnOutputs != null) && (Array.IndexOf(this.RequiredOnOutputs, outcomePath) != -1)) || 
                ((this.OptionalOnOutputs != null) && (Array.IndexOf(this.OptionalOnOutputs, outcomePath) != -1))))
            {
                DT val = GetValue();
                if (val != null)
                {
                    dct.Add(DataName, val);
                }
            }
            return dct;
        }

        /// <summary>
        /// Unlike the single-path overload, a null value is still stored, and GetValue is called
        /// once for all paths. Only paths listed as required or optional get an entry, and a path
        /// repeated in outcomePaths maps to the same entry.
        /// </summary>
        public virtual Dictionary<string, Dictionary<string, object>> ProduceData(string[] outcomePaths)
        {
            Dictionary<string, Dictionary<string, object>> dict = new Dictionary<string, Dictionary<string, object>>();
            if (!string.IsNullOrWhiteSpace(DataName))
            {
                DT val = GetValue();
                string[] usedOutcomePaths = (outcomePaths ?? new string[0])
                    .Where(p => (RequiredOnOutputs ?? new string[0]).Contains(p) || (OptionalOnOutputs ?? new string[0]).Contains(p))
                    .ToArray();

                foreach (string outcomePath in outcomePaths ?? new string[0])
                {
                    if (!usedOutcomePaths.Contains(outcomePath))
                        continue;

                    dict[outcomePath] = new Dictionary<string, object>();
                    dict[outcomePath][DataName] = val;
                }
            }

            return dict;
        }

        public virtual OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                string cp = DataName;

                List<string> cs = new List<string>();
                // Required paths come first, then optional ones; a path present in both lists
                // yields two scenarios.
                if (this.RequiredOnOutputs != null && this.requiredOnOutputs.Length > 0)
                    cs.AddRange(this.RequiredOnOutputs);
                if (this.OptionalOnOutputs != null && this.OptionalOnOutputs.Length > 0)
                    cs.AddRange(this.OptionalOnOutputs);
                string[] actualPaths = cs.ToArray();

                if (String.IsNullOrEmpty(cp) || actualPaths.Length == 0)
                    return new OutcomeScenarioData[] { };

                bool isNullable = false;
                Type inner = typeof(DT);
                // Nullable<T> is described as T. A SilverCheckBox marks it nullable only when
                // IsThreeState is set, and any other control marks it nullable. Example: DT bool?
                // on a two-state checkbox gives a non-nullable bool.
                if (inner.IsGenericType && inner.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    inner = inner.GetGenericArguments()[0];
                    if (this is SilverCheckBox unsafeDT)
                        isNullable = unsafeDT.IsThreeState;
                    else
                        isNullable = true;
                }

                DataDescription data = new DataDescription(
                    inner,
                    cp,
                    false,
                    isNullable,
                    false);

                // Every scenario shares the same DataDescription instance.
                return actualPaths.Select(path => new OutcomeScenarioData(path, new[] { data })).ToArray();
            }
        }

        /// <summary>
        /// State carried between ConsumeData calls; lastSetValue is reset to default(DT) at the
        /// start of each call while DataName is set.
        /// </summary>
        DT lastSetValue = default(DT);
        bool isFirstConsume = true;

        public virtual void ConsumeData(IDictionary<string, object> data)
        {
            // When optional outputs exist and GetRequiredFromInputData is on, the optional paths
            // are appended to the required field directly. No notifications are raised, duplicates
            // are not removed, and no value is pushed to the control.
            if (UseAdditionalOutputProperties && GetRequiredFromInputData)
            {
                requiredOnOutputs = (requiredOnOutputs ?? new string[0]).Concat(optionalOnOutputs ?? new string[0]).ToArray();
            }
            else
            {
                if (!String.IsNullOrEmpty(DataName))
                {
                    lastSetValue = default(DT);

                    if (data.TryGetValue(DataName, out object dataValue))
                    {
                        // IConvertible values are converted to DT, or to its inner type when
                        // IsNullable reports DT nullable; other values are cast as they are.
                        // Example: DT int with data "42" gives 42, while a string that does not
                        // parse makes Convert.ChangeType throw.
                        object value = dataValue;
                        if (typeof(DT).IsNullable())
                        {
                            Type inner = typeof(DT).GetInnerType();
                            value = dataValue is IConvertible ? Convert.ChangeType(dataValue, inner) : value;
                        }
                        else
                        {
                            value = dataValue is IConvertible ? Convert.ChangeType(dataValue, typeof(DT)) : dataValue;
                        }

                        // Since lastSetValue was just reset, a null value sets default(DT) on the
                        // first call and on later calls alike. Only the first call records a
                        // non-null value in lastSetValue.
                        if (isFirstConsume)
                        {
                            isFirstConsume = false;
                            if (value != null)
                            {
                                SetValue(lastSetValue = (DT)value);
                            }
                            else
                                SetValue(lastSetValue);
                        }
                        else
                        {
                            SetValue(value == null ? lastSetValue : (DT)value);
                        }

                        // Returning here keeps DefaultValue from overriding a value found in the
                        // data.
                        return;
                    }
                }

                // Reached when DataName is empty or the key is missing. A null DefaultValue leaves
                // the control as it was.
                isFirstConsume = false;
                if (DefaultValue != null)
                {
                    SetValue(lastSetValue = DefaultValue);
                }
            }
        }

        /// <summary>
        /// Declares one required input named by the data name unless the control is output-only or
        /// static; otherwise returns null. Nullable&lt;T&gt; is declared as T with canBeNull set.
        /// Example: DT int? with DataName Age gives a nullable int input named Age.
        /// </summary>
        public virtual DataDescription[] InputData
        {
            get
            {
                if (!OutputOnly)
                {
                    if (!StaticInput)
                    {
                        bool canBeNull = false;
                        Type inner = typeof(DT);
                        if (inner.IsGenericType && inner.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            inner = inner.GetGenericArguments()[0];
                            canBeNull = true;
                        }
                        return new DataDescription[]
                        {
                            new DataDescription(
                                inner,
                                dataName,
                                false,
                                canBeNull,
                                true)
                        };
                    }
                }

                return null;
            }
        }

        public virtual ValidationIssue[] GetRuntimeValidationIssues()
        {
            // The base returns no issues; subclasses may override.
            return new ValidationIssue[0];
        }

        protected string GetRuntimeErrorMessage()
        {
            // Example: DataName Age gives "'Age' must be specified", and a null DataName gives "''
            // must be specified". In the from-input-data mode the message is VariableName, which
            // is DataName or "name".
            if (UseAdditionalOutputProperties && GetRequiredFromInputData)
                return VariableName;
            else
                return String.Format("'{0}' must be specified", (DataName ?? ""));
        }

    }
}
