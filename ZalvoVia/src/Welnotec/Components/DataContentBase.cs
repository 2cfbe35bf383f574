/*
 * Base for form components that hold one value of type DT and exchange it with the flow by name.
 * Incoming data arrives through ConsumeData, which picks the entry under DataName, converts it to
 * DT and hands it to the subclass's SetValue. On the way out, ProduceData calls GetValue and files
 * the value under DataName for each outcome path the designer selected. InputData and
 * OutcomeScenarios describe that same value to the designer. The required and optional outcome
 * lists are kept free of each other's entries by their setters, and the not-used list is derived
 * as whatever is left of OutcomePaths. State carried between ConsumeData calls lives in
 * lastSetValue and isFirstConsume.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TorveNor;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Components
{
    [Writable]
    public abstract class DataContentBase<CT, DT> : ContentBase<CT>, ISilverFormDataProducerEx, ISilverFormDataConsumer, IRuntimeValidationProvider, IRuntimeValidationRulesProvider, ISilverFormEventsProvider, IPrintExport
    {
        protected DataContentBase()
        {
        }

        [WritableValue]
        [PropertyClassification(0, "Static Input", new string[]{"Data"})]
        public virtual bool StaticInput {
            get { return staticInput; }
            // The extra property names passed to ChangeProperty cover values that depend on this
            // one: InputData returns null while StaticInput is true.
            set { this.ChangeProperty<bool>(ref staticInput, value, new string[] { "StaticInput", "InputData" }); }
        }
        private bool staticInput;

        [WritableValue]
        [PropertyClassification(1, "Data Name", new string[]{"Data"})]
        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string DataName {
            get { return dataName; }
            // InputData and OutcomeScenarios are both built from DataName, so they are named
            // alongside it in the change.
            set { this.ChangeProperty<string>(ref dataName, value, new string[] { "DataName", "InputData", "OutcomeScenarios"}); }
        }

        private string dataName;

        [WritableValue]
        [PropertyClassification(2, "Output only", new string[]{"Data"})]
        public virtual bool OutputOnly {
            get { return outputOnly; }
            // InputData returns null while OutputOnly is true, so InputData is named in the
            // change.
            set { this.ChangeProperty<bool>(ref outputOnly, value, new string[] { "OutputOnly", "InputData" }); }
        }

        private bool outputOnly;

        [PropertyClassification(2, "Default Value","Common")]
        [WritableValue]
        public virtual DT DefaultValue {
            get {
                return defaultValue;
            }
            set {
                defaultValue = value;
                OnPropertyChanged("DefaultValue");
            }
        }

        private DT defaultValue;

        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs {
            get {
                return requiredOnOutputs;
            }
            set {
                // The equality check stops the two setters from calling each other forever. After
                // a real change, the new required paths are removed from the optional list. For
                // example, setting required to [A,B] while optional is [B,C] gives optional [C].
                // That assignment calls OptionalOnOutputs, which finds nothing of [A,B] to remove
                // and so goes no further.
                if (ArrayUtilities.AreEqual<string>(this.requiredOnOutputs, value)) 
                    return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");
                List<string> list = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string str in this.requiredOnOutputs ?? new string[0])
                {
                    if (list.Contains(str))
                        list.Remove(str);
                }
                // A changed count means at least one path was removed. Only then is the other
                // setter invoked.
                if ((this.optionalOnOutputs ?? new string[0]).Length != list.Count)
                    this.OptionalOnOutputs = list.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        private string[] requiredOnOutputs;

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] OptionalOnOutputs {
            get {
                return this.optionalOnOutputs;
            }
            set {
                // Mirror of RequiredOnOutputs. The new optional paths are removed from the
                // required list, and a notice is raised for UseAdditionalOutputProperties, which
                // depends on this list.
                if (ArrayUtilities.AreEqual<string>(this.optionalOnOutputs, value))
                    return;
                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");
                List<string> list = new List<string>(this.requiredOnOutputs ?? new string[0]);
                foreach (string str in this.optionalOnOutputs ?? new string[0])
                {
                    if (list.Contains(str))
                        list.Remove(str);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != list.Count)
                    this.RequiredOnOutputs = list.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        private string[] optionalOnOutputs;

        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs {
            get {
                // Computed rather than stored: every sorted outcome path that appears in neither
                // the optional nor the required list.
                string[] usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat<string>(this.requiredOnOutputs ?? new string[0]).ToArray<string>();
                return ((this.OutcomePaths ?? new string[0])).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set {
                // Assigning paths here removes them from both lists. Paths that are in neither
                // list are ignored. For example, with required [A,B] and optional [C], setting
                // [B,C] leaves required [A] and optional empty.
                List<string> required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                List<string> optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string str in value ?? new string[0])
                {
                    if (required.Contains(str))
                        required.Remove(str);
                    if (optional.Contains(str))
                        optional.Remove(str);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != required.Count)
                    this.RequiredOnOutputs = required.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != optional.Count)
                    this.OptionalOnOutputs = optional.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyHidden]
        public bool UseAdditionalOutputProperties {
            get {
                // True only when the optional list has entries. It decides whether
                // GetRequiredFromInputData and VariableName are shown, and, together with
                // GetRequiredFromInputData, whether ConsumeData takes a value at all.
                if (this.optionalOnOutputs != null)
                    return this.optionalOnOutputs.Length > 0;
                return false;
            }
        }


        [PropertyClassification(6, "Get required from input data", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("UseAdditionalOutputProperties", false, true)]
        public bool GetRequiredFromInputData {
            get {
                return this.getRequiredFromInputData;
            }
            set {
                if (value == this.getRequiredFromInputData)
                    return;
                this.getRequiredFromInputData = value;
                this.OnPropertyChanged("GetRequiredFromInputData");
            }
        }
        private bool getRequiredFromInputData;

        [PropertyHiddenByValue("GetRequiredFromInputData", false, true)]
        [PropertyHiddenByValue("UseAdditionalOutputProperties", false, true)]
        [PropertyEditor("Welnotec.Editors.DisplayStringEditor, Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(7, "Variable name", new string[] { "Data" })]
        public string VariableName {
            get {
                // Display only: the value is DataName, or "name" when DataName is null, and the
                // setter discards what is written.
                return DataName ?? "name";
            }
            set {
            }
        }

        [PropertyHidden]
        [WritableValue]
        public string ValueRequiredMessage {
            get {
                return this.valueRequiredMessage;
            }
            set {
                this.valueRequiredMessage = value;
                this.OnPropertyChanged("ValueRequiredMessage");
            }
        }
        private string valueRequiredMessage;
        
        [PropertyHidden]
        public string[] Paths {
            get {
                // Never returns null, so callers can enumerate the paths without a check.
                return this.paths ?? new string[0];
            }
            set {
                this.paths = value;
                this.OnPropertyChanged("Paths");
            }
        }
        private string[] paths;
        
        [PropertyHidden]
        public string[] OutcomePaths {
            get {
                this.FillOutcomePaths();
                // A sorted copy made with the default string comparer is returned on each read, or
                // an empty array when nothing is set. Writes through the setter are discarded.
                return (this.outcomePaths ?? new string[0]).OrderBy<string, string>(k => k).ToArray<string>();
            }
            set {
            }
        }
        private string[] outcomePaths;

        [PropertyHidden]
        public virtual bool SupportsValidationRules {
            get {
                return true;
            }
        }

        [WritableValue]
        [PropertyClassification(8, "Run Rules On Change", new string[]{"Data"})]
        [PropertyHiddenByValue("FormHasRules", false, true)]
        [StringList("AllRules")]
        public string[] RunCustomRulesOnValueChange {
            get {
                // When a subclass reports that it doesn't support validation rules, an empty array
                // is returned whatever has been stored.
                if (SupportsValidationRules)
                    return this.validationRules;

                return new string[0];
            }
            set {
                this.validationRules = value;
                this.OnPropertyChanged("RunCustomRulesOnValueChange");
            }
        }

        protected abstract DT GetValue();
        protected abstract void SetValue(DT value);

        private string[] validationRules;

        public virtual SilverFormEvent[] ProvidedEvents {
            get {
                // A new array is built on each read, so subclasses that override this can add
                // events without touching shared state.
                return new SilverFormEvent[]{SilverFormEvents.ValueChanged, SilverFormEvents.Exit};
            }
        }

        public void FillOutcomePaths() {
        }

        /// <summary>Printed as the page shows it: the value under DataName in the page's runtime data of this component, else the default value.</summary>
        public ExportElement Export(PrintExportContext context) {
            DataPair[] values = null;
            context.RuntimeData?.TryGetValue(ComponentId.ToString(), out values);
            DataPair value = (values ?? new DataPair[0]).FirstOrDefault(v => v.Name == DataName);
            return new ExportText { Text = Convert.ToString(value != null ? value.OutputValue : DefaultValue, CultureInfo.InvariantCulture) };
        }

        public override void Read(ReadStream stream) {
            // The two outcome lists are written straight into their fields, so loading skips the
            // setters' cross-list cleanup and change notices. The keys must match the ones written
            // in Save.
            base.Read(stream);
            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
        }

        public override void Save(WriteStream stream) {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
        }

        public virtual Dictionary<string, object> ProduceData(string outcomePath) 
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // A value is produced only when DataName is set and the path is in either list. For
            // example, with required [Done], the path "Done" gives {DataName: value}, while
            // "Cancel" gives an empty dictionary and GetValue is not called. A null value also
            // leaves the dictionary empty.
            if (!string.IsNullOrWhiteSpace(this.DataName) && (this.RequiredOnOutputs != null && Array.IndexOf<string>(this.RequiredOnOutputs, outcomePath) != -1 || this.OptionalOnOutputs != null && Array.IndexOf<string>(this.OptionalOnOutputs, outcomePath) != -1))
            {
                DT obj = GetValue();
                if (obj != null)
                {
                    dictionary.Add(this.DataName, obj);
                }
            }
            return dictionary;
        }

        public virtual Dictionary<string, Dictionary<string, object>> ProduceData(string[] outcomePaths) 
        {
            var dictionary = new Dictionary<string, Dictionary<string, object>>();
            if (!string.IsNullOrWhiteSpace(this.DataName)) 
            {
                // GetValue is called once for all paths and before filtering, even when no path is
                // selected. Unlike the single-path overload, a null value is still added.
                var obj = GetValue();
                // Each selected path gets its own inner dictionary, all holding the same object. A
                // path repeated in outcomePaths simply overwrites its entry.
                foreach (string outcomePath in (outcomePaths ?? new string[0]).Where<string>(p => (this.RequiredOnOutputs ?? new string[0]).Contains<string>(p) || (this.OptionalOnOutputs ?? new string[0]).Contains<string>(p)).ToArray<string>())
                {
                    dictionary[outcomePath] = new Dictionary<string, object>();
                    dictionary[outcomePath][this.DataName] = obj;
                }
            }
            return dictionary;
        }

        public virtual OutcomeScenarioData[] OutcomeScenarios 
        {
            get 
            {
                string dataName = this.DataName;
                List<string> source = new List<string>();
                if (this.RequiredOnOutputs != null && requiredOnOutputs.Length > 0)
                    source.AddRange(this.RequiredOnOutputs);
                if (this.OptionalOnOutputs != null && OptionalOnOutputs.Length > 0)
                    source.AddRange(this.OptionalOnOutputs);
                string[] selectedPaths = source.ToArray();
                // No scenarios are reported without a data name or without any selected path.
                if (string.IsNullOrEmpty(dataName) || selectedPaths.Length == 0) return new OutcomeScenarioData[0];
                   bool isThreeState = false;
                    Type innerType = typeof (DT);
                    // A Nullable DT is described by its inner type. It is flagged three-state
                    // unless the component is a SilverCheckBox, in which case IsThreeState
                    // decides. For example, bool? on a checkbox with IsThreeState off is described
                    // as a plain bool.
                    if (innerType.IsGenericType && innerType.GetGenericTypeDefinition() == typeof (Nullable<>))
                    {
                        innerType = innerType.GetGenericArguments()[0];
                        SilverCheckBox silverCheckBox = (object) this as SilverCheckBox;
                        isThreeState = silverCheckBox == null || silverCheckBox.IsThreeState;
                    }
                DataDescription data = new DataDescription((DecisionsType) innerType, dataName, false, isThreeState, false);

                // One scenario per required path followed by one per optional path, all sharing
                // the same DataDescription.
                return (source.Select(path => new OutcomeScenarioData(path, new DataDescription[] { data }))).ToArray();
            }
        }
        public object ConsumeDataReturnValue
        {
            get;set;
        }

        public virtual void ConsumeData(IDictionary<string, object> data) 
        {
            // In this mode the optional paths are appended to the required field and no value is
            // consumed. The field is written directly, so no change is raised, the optional list
            // keeps its entries, and isFirstConsume is left unchanged.
            if (this.UseAdditionalOutputProperties && (this.GetRequiredFromInputData))
            {
                this.requiredOnOutputs = ((this.requiredOnOutputs ?? new string[0]).Concat<string>(this.optionalOnOutputs ?? new string[0])).ToArray<string>();
                return;
            }
            if (!string.IsNullOrEmpty(this.DataName))
            {
                // Reset before the lookup, so a null or unconvertible value later falls back to
                // default(DT) rather than a value from an earlier call.
                this.lastSetValue = default (DT);
                object obj;
                if (data.TryGetValue(this.DataName, out obj))
                {
                    // Only IConvertible values are converted, and a Nullable DT is converted to
                    // its inner type. For example, with DT int?, the string "42" becomes the int
                    // 42. Values that aren't IConvertible are passed on unchanged to the cast
                    // below.
                    object convertedObj = obj;
                    try
                    {
                        if (TypeExtensions.IsNullable(typeof (DT)))
                        {
                            Type innerType = TypeExtensions.GetInnerType(typeof (DT));
                            convertedObj = obj is IConvertible ? Convert.ChangeType(obj, innerType, null) : convertedObj;
                        }
                        else
                        {
                            convertedObj = obj is IConvertible ? System.Convert.ChangeType(obj, typeof (DT), null) : obj;
                        }
                    }
                    catch (FormatException ex)
                    {
                        // Only FormatException is caught. On that path SetValue is not called, and
                        // lastSetValue stays at default(DT).
                        DataContentBase<CT, DT>.log.LogError(this, ex);
                        return;
                    }
                    // Both branches hand SetValue either the converted value or default(DT). The
                    // first call also records the converted value in lastSetValue. Later calls
                    // leave lastSetValue at the default set above.
                    if (this.isFirstConsume)
                    {
                        this.isFirstConsume = false;
                        if (convertedObj != null)
                        {
                            lastSetValue = (DT) convertedObj;
                            SetValue(lastSetValue);
                        }
                        else
                            SetValue(lastSetValue);
                    }
                    else
                    {
                        this.SetValue(convertedObj == null ? this.lastSetValue : (DT) convertedObj);
                    }
                    return;
                }
            }
            // Reached when DataName is empty or the data has no entry for it. A null DefaultValue
            // skips SetValue, leaving whatever value the component already holds.
            this.isFirstConsume = false;
            if (this.DefaultValue != null)
            {
                lastSetValue = DefaultValue;
                this.SetValue(this.lastSetValue);
            }
        }

        public virtual DataDescription[] InputData 
        {
            get 
            {
                // The input is declared only when the component neither is output-only nor uses
                // static input. A Nullable DT is declared as its inner type, with the flag marking
                // it nullable.
                if (!OutputOnly)
                {
                    if (!StaticInput)
                    {
                        bool flag = false;
                        Type type = typeof (DT);
                        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof (Nullable<>))
                        {
                            type = type.GetGenericArguments()[0];
                            flag = true;
                        }
                        return new DataDescription[1] {
                        new DataDescription((DecisionsType) type, this.dataName, false, flag, true)
                    };
                    }
                }
                return null;
            }
        }

        public virtual ValidationIssue[] GetRuntimeValidationIssues() 
        {
            return new ValidationIssue[0];
        }

        protected string GetRuntimeErrorMessage()
        {
            // For example, with DataName "Amount" the message is "'Amount' must be specified". In
            // the input-driven mode it is VariableName instead, that is DataName or "name".
            if (this.UseAdditionalOutputProperties && this.GetRequiredFromInputData)
                return this.VariableName;
            else
                return string.Format("'{0}' must be specified", this.DataName ?? "");
        }

        public DT LastSetValue {
            get {
                return lastSetValue;
            }
        }

        private DT lastSetValue = default(DT);

        /// <summary>
        /// Cleared by the first ConsumeData call that gets past the early return and the conversion
        /// step.
        /// </summary>
        private bool isFirstConsume = true;
        /// <summary>
        /// Static, so a single log instance is shared by every component type built on this base.
        /// </summary>
        private static Log log = new Log("Mvc Components");
    }
}
