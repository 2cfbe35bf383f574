/*
 * Defines a form number box that the designer configures and that, at runtime, takes its value
 * from flow data, reports it back out on chosen outcome paths and checks it against optional
 * bounds. Designer settings live in properties that raise change notices. Read and Save persist
 * the required and optional outcome lists by hand, and their setters keep the two lists free of
 * shared names. ConsumeData loads the value, or InitialValue, and builds the number culture kept
 * in _cultureInfo and DecimalPlaces. ProduceData then converts the current value to the chosen
 * output type for any outcome path the box is listed on, and OutcomeScenarios and InputData
 * describe those same outputs and inputs to the flow mapping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.Data;
using TorveNor.Utilities.validation.Rules;
using ZalvoVia.Mvc.Host.Helpers;

namespace Welnotec.Components
{
    /// <summary>
    /// The same DataName is the key for the value read in ConsumeData and for the value written in
    /// ProduceData, so one name ties the input and output sides together.
    /// </summary>
    public class SilverNumberBox : ContentBase<object>, ISilverFormDataProducer,  IDataProducer, ISilverFormDataConsumer, IDataConsumer, IRuntimeValidationProvider, IRuntimeValidationRulesProvider
    {
        /// <summary>
        /// Shared category for the data-related properties below.
        /// </summary>
        public const string DataCategoryName = "Data";

        /// <summary>
        /// Beyond what the base reads, the two outcome lists are assigned straight to their fields,
        /// so the setters' syncing and change notices do not run while loading. The keys must match
        /// those written in Save.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
        }

        /// <summary>
        /// Writes the outcome lists under the keys Read expects; either list may be null if it was
        /// never set.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
			stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
        }

        /// <summary>
        /// Returns a new empty array on each call, so no custom rules are named for re-running on
        /// value change.
        /// </summary>
        public string[] RunCustomRulesOnValueChange
        {
            get { return new string[] {}; }
        }

        /// <summary>
        /// The bounds are whole numbers while the value and InitialValue are doubles;
        /// GetRuntimeValidationIssues checks them only when useMinMax is set.
        /// </summary>
        int minimum;
        int maximum;
        double initialValue;
        /// <summary>
        /// Defaults to 1; the Increment property carries a rule that it be above 0.
        /// </summary>
        double increment = 1;
        /// <summary>
        /// Editable unless turned off in the designer.
        /// </summary>
        bool isEditable = true;
        bool outputAsInt; // Backing of OutputAsInt property
        string dataName;
        bool outputOnly;
        private LabelAttributes labelAttributes;
        private bool useMinMax;

        /// <summary>
        /// Decimal is the default output type read by ProduceData and OutcomeScenarios.
        /// </summary>
        NumericBoxOutputType outputType = NumericBoxOutputType.OutputAsDecimal;
        private NumberFormatOptions formatOptions;
        /// <summary>
        /// Nullable backing for the format settings: null means not set, and the getters then fall
        /// back to the current UI culture.
        /// </summary>
        private int? decimalDigits;
        private bool? useNumberGroupSeparator;
        private string numberGroupSeparator;
        private string[] outcomePaths;
        private string[] paths;
        /// <summary>
        /// Outcome paths on which the value is produced as required or as optional data.
        /// </summary>
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;

        /// <summary>
        /// The editor is named by an assembly-qualified type string rather than by a type
        /// reference.
        /// </summary>
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }
		
		/// <summary>
		/// Raises its change notice only on an actual change.
		/// </summary>
		[WritableValue]
        [PropertyClassification(49, "Define Min And Max", new string[] { "Setup Data" })]
        public bool UseMinMax
        {
            get { return this.useMinMax; }
			set 
            {
				if (this.useMinMax != value)
				{
					this.useMinMax = value;
					this.OnPropertyChanged("UseMinMax");
				}
            }
        }
        
        /// <summary>
        /// Minimum, Maximum and InitialValue each raise change notices for all three, so anything
        /// bound to one of them is also told when the related values change.
        /// </summary>
        [WritableValue]
        [PropertyClassification(50, "Minimum", new string[] { "Setup Data" })]
        [PropertyHiddenByValue("UseMinMax", true, false)]
        public int Minimum
        {
            get { return this.minimum; }
            set
            {
                this.minimum = value;
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("InitialValue");
            }
        }

        /// <summary>
        /// The bounds are inclusive: with Maximum 10, a value of exactly 10 passes validation.
        /// </summary>
        [WritableValue]
        [PropertyClassification(60, "Maximum", new string[] { "Setup Data" })]
        [PropertyHiddenByValue("UseMinMax", true, false)]
        public int Maximum
        {
            get { return this.maximum; }
            set
            {
                this.maximum = value;
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("InitialValue");
            }
        }
        /// <summary>
        /// ConsumeData uses this as the value when DataName is empty or is missing from the
        /// incoming data.
        /// </summary>
        [PropertyClassification(70, "Initial Value", new string[] { "Setup Data" })]
        [WritableValue]
        public double InitialValue
        {
            get { return this.initialValue; }
            set
            {
                this.initialValue = value;
                this.OnPropertyChanged("InitialValue");
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
            }
        }

        /// <summary>
        /// The NumberAboveRule attribute requires a value above 0; the field default is 1.
        /// </summary>
        [PropertyClassification(80, "Increment", new string[] { "Setup Data" })]
        [WritableValue]
        [NumberAboveRule(0)]
        public double Increment
        {
            get { return this.increment; }
            set
            {
                this.increment = value;
                this.OnPropertyChanged("Increment");
            }
        }
        [WritableValue]
        [PropertyClassification(81, "IsEditable", new string[] { "Setup Data" })]
        public bool IsEditable
        {
            get { return this.isEditable; }
            set
            {
                this.isEditable = value;
                this.OnPropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// Changing the name refreshes InputData and OutcomeScenarios, because both are built from
        /// it.
        /// </summary>
        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(1, "Data Name", new[] { DataCategoryName })]
        [WritableValue]
        public string DataName
        {
            get { return this.dataName; }
            set
            {
                this.dataName = value;
                this.OnPropertyChanged("DataName");
                this.OnPropertyChanged("InputData");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// Refreshes OutcomeScenarios because the declared output type (int, decimal or double)
        /// follows this setting.
        /// </summary>
        [PropertyClassification(110, "Output Type", new[] { DataCategoryName })]
        [WritableValue]
        public NumericBoxOutputType OutputType
        {
            get { return this.outputType; }
            set
            {
                this.outputType = value;
                this.OnPropertyChanged("OutputType");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// Hidden flag that maps onto OutputType. Setting it true switches OutputType to
        /// OutputAsInt, while setting it false leaves OutputType as it is. It raises no change
        /// notice of its own.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public bool OutputAsInt
        {
            get { return this.outputAsInt; }
            set
            {
                this.outputAsInt = value;
                if (this.outputAsInt)
                {
                    this.OutputType = NumericBoxOutputType.OutputAsInt;
                }
            }
        }

        /// <summary>
        /// When set, InputData is empty, so the box declares no input to the flow mapping.
        /// </summary>
        [PropertyClassification(2, "Output only", new[] { DataCategoryName })]
        [WritableValue]
        public bool OutputOnly
        {
            get { return this.outputOnly; }
            set
            {
                this.outputOnly = value;
                this.OnPropertyChanged("OutputOnly");
                this.OnPropertyChanged("InputData");
            }
        }

        /// <summary>
        /// With None, ConsumeData keeps the user's culture untouched; any other value applies
        /// DecimalDigits and the group separator settings. The setter notifies only on a change.
        /// </summary>
        [PropertyClassification(121, "Format", new string[] { DataCategoryName })]
        [WritableValue]
        public NumberFormatOptions FormatOptions
        {
            get { return this.formatOptions; }
            set
            {
                if(this.formatOptions != value)
                {
                    this.formatOptions = value;
                    this.OnPropertyChanged("FormatOptions");
                }
            }
        }

        [WritableValue]
        [PropertyClassification(122, "Decimal Digits", new[] { DataCategoryName })]
        [PropertyHiddenByValue("FormatOptions", NumberFormatOptions.None, true)]
        public int DecimalDigits
        {
            // An unset value falls back to the current UI culture, for example 2 under a culture
            // whose NumberDecimalDigits is 2. The setter compares against the nullable field, so
            // the first assignment always stores, even when it equals that fallback.
            get {
                if (!this.decimalDigits.HasValue)
                {
                    return CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalDigits;
                }
                return this.decimalDigits.GetValueOrDefault();
                }
            set
            {
                if (this.decimalDigits != value)
                {
                    this.decimalDigits = value;
                    this.OnPropertyChanged("DecimalDigits");
                }
            }
        }

        [PropertyClassification(123, "Show Number Group Separator", new[] { DataCategoryName })]
        [WritableValue]
        [PropertyHiddenByValue("FormatOptions", NumberFormatOptions.None, true)]
        public bool UseNumberGroupSeparator
        {
            // An unset value reads as true whenever the current UI culture has a non-empty group
            // separator; once set, the stored choice wins.
            get 
            {
                if (this.useNumberGroupSeparator == null)
                {
                    return this.useNumberGroupSeparator ?? !string.IsNullOrEmpty(CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator);
                }
                return this.useNumberGroupSeparator ?? false;
            }
            set
            {
                this.useNumberGroupSeparator = value;
                this.OnPropertyChanged("UseNumberGroupSeparator");
            }
        }

        [PropertyHiddenByValue("FormatOptions", NumberFormatOptions.None, true)]
        [PropertyHiddenByValue("UseNumberGroupSeparator", false, true)]
        [WritableValue]
        [PropertyClassification(124, "Number Group Separator", new[] { DataCategoryName })]
        public string NumberGroupSeparator
        {
            // Null falls back to the current UI culture's separator, while an empty string set
            // here is kept as empty. ConsumeData applies it only when UseNumberGroupSeparator is
            // true.
            get 
            {
                if (this.numberGroupSeparator == null)
                {
                    return CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;
                }
                return this.numberGroupSeparator;
            }
            set
            {
                this.numberGroupSeparator = value;
                this.OnPropertyChanged("NumberGroupSeparator");
            }
        }

        /// <summary>
        /// Assigned values are discarded. The three outcome-list properties name this property in
        /// their StringList attribute, and NotUsedOnOutputs subtracts from it.
        /// </summary>
        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                this.FillOutcomePaths();
                return this.outcomePaths;
            }
            set
            {
            }
        }

        /// <summary>
        /// Never returns null: an unset list reads as an empty array.
        /// </summary>
        [PropertyHidden]
        public string[] Paths
        {
            get { return this.paths ?? new string[0]; }
            set
            {
                this.paths = value;
                this.OnPropertyChanged("Paths");
            }
        }

        [PropertyClassification(3, "Required Outcome Scenarios", new[] { DataCategoryName })]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs
        {
            get
            {
                return this.requiredOnOutputs;
            }
            set
            {
                // Equal arrays return early, which also ends the calls that pass back and forth
                // between this setter and OptionalOnOutputs.
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
                    return;

                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");
                // Any name that is now required is dropped from the optional list. Example:
                // optional [A, B] and new required [B, C] give optional [A]. The lengths differ (2
                // vs 1), so OptionalOnOutputs is set to [A], whose own pass finds nothing to drop
                // from required and stops there.
                var optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (var o in this.requiredOnOutputs ?? new string[0])
                {
                    // List.Remove drops only the first match, so a name listed twice in optional
                    // keeps one copy.
                    if (optional.Contains(o))
                        optional.Remove(o);
                }

                // Assigning only when the count changed avoids a needless notice and a call back
                // into the other setter.
                if ((this.optionalOnOutputs ?? new string[0]).Length !=
                optional.Count)
                    this.OptionalOnOutputs = optional.ToArray();
                // Both derived views depend on the two lists, so they are refreshed after any
                // change.
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new[] { DataCategoryName })]
        [StringList("OutcomePaths")]
        public string[] OptionalOnOutputs
        {
            get
            {
                return this.optionalOnOutputs;
            }
            set
            {
                // Mirror of RequiredOnOutputs: a name made optional is removed from the required
                // list, so the path moves instead of appearing in both lists.
                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
                    return;

                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");
                var required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                foreach (var o in this.optionalOnOutputs ?? new string[0])
                {
                    if (required.Contains(o))
                        required.Remove(o);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length !=
                required.Count)
                    this.RequiredOnOutputs = required.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(5, "Not Used Outcome Scenarios", new[] { DataCategoryName })]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Derived, not stored: every OutcomePaths entry that is neither required nor
                // optional. Example: paths [A, B, C], required [A] and optional [C] give [B].
                var usedPaths = (this.optionalOnOutputs??new string[0]).Concat(this.requiredOnOutputs ?? new string[0]).ToArray();
                return (this.OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Marking names as not used strips them from both lists. Names found in neither
                // list are ignored, and nothing is added to either list. Example: required [A],
                // optional [B] and value [A, B] empty both lists through their setters.
                var required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                var optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (var o in value ?? new string[0])
                {
                    if (required.Contains(o))
                        required.Remove(o);
                    if (optional.Contains(o))
                        optional.Remove(o);
                }

                if ((this.requiredOnOutputs??new string[0]).Length !=
                required.Count)
                    this.RequiredOnOutputs = required.ToArray();

                if ((this.optionalOnOutputs ?? new string[0]).Length !=
                optional.Count)
                    this.OptionalOnOutputs = optional.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        public void FillOutcomePaths()
        {
        }

        /// <summary>
        /// Returns an empty dictionary unless outcomePath is in the required or optional list;
        /// otherwise the dictionary holds one entry keyed by DataName.
        /// </summary>
        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if ((this.RequiredOnOutputs != null && Array.IndexOf(this.RequiredOnOutputs, outcomePath) != -1) ||
                (this.OptionalOnOutputs != null && Array.IndexOf(this.OptionalOnOutputs, outcomePath) != -1))
            {
                double val;
                // The value goes through its string form. Anything unparsable, a null ValueObject
                // (which Convert.ToString turns into an empty string) or NaN becomes 0. Both the
                // conversion and the parse use the current culture.
                if (!double.TryParse(Convert.ToString(this.ValueObject), out val) || double.IsNaN(val))
                {
                    val = 0;
                }
                switch (this.OutputType)
                {
                    case NumericBoxOutputType.OutputAsDouble:
                        result.Add(this.DataName, val);
                        break;
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5
                    // gives 2 and 3.5 gives 4. It throws OverflowException outside the Int32
                    // range.
                    case NumericBoxOutputType.OutputAsInt:
                        result.Add(this.DataName, Convert.ToInt32(val));
                        break;

                    // Convert.ToDecimal keeps at most 15 significant digits of the double and
                    // throws OverflowException beyond decimal's range.
                    case NumericBoxOutputType.OutputAsDecimal:
                        result.Add(this.DataName, Convert.ToDecimal(val));
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Yields nothing while DataName is blank. Otherwise it yields one scenario per required
        /// path, then one per optional path that is not also required, each declaring DataName with
        /// the type that matches OutputType.
        /// </summary>
        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                var scenarios = new List<OutcomeScenarioData>();
                if (!string.IsNullOrWhiteSpace(this.DataName))
                {
                    DecisionsType type;
                    switch (this.OutputType)
                    {
                        case NumericBoxOutputType.OutputAsInt:
                            type = new DecisionsNativeType(typeof(int));
                            break;

                        case NumericBoxOutputType.OutputAsDecimal:
                            type = new DecisionsNativeType(typeof(decimal));
                            break;

                        // OutputAsDouble and any other output type are declared as double.
                        default:
                            type = new DecisionsNativeType(typeof(double));
                            break;
                    }

                    if (type != null)
                    {
                        foreach (var required in this.RequiredOnOutputs ?? new string[0])
                        {
                            scenarios.Add(new OutcomeScenarioData(required, new[] { new DataDescription(type, this.DataName, false, false, false) }));
                        }

                        // Except skips paths that are also required, since the fields can overlap
                        // when Read loads them past the setters, and it also collapses duplicate
                        // optional names. These entries differ from the required ones only in the
                        // fourth DataDescription argument being true.
                        foreach (var optional in (this.OptionalOnOutputs ?? new string[0]).Except(this.RequiredOnOutputs ?? new string[0]))
                        {
                            scenarios.Add(new OutcomeScenarioData(optional, new[] { new DataDescription(type, this.DataName, false, true, false) }));
                        }
                    }
                }

                return scenarios.ToArray();
            }
        }

        /// <summary>
        /// Set to the loaded value at the end of ConsumeData.
        /// </summary>
        public object ConsumeDataReturnValue { get; set; }

        /// <summary>
        /// Loads the incoming value and then prepares the formatting culture; DecimalPlaces and
        /// _cultureInfo hold nothing meaningful until this has run.
        /// </summary>
        public void ConsumeData(IDictionary<string, object> data)
        {
            if (!string.IsNullOrEmpty(this.DataName) && data.ContainsKey(this.DataName))
            {
                var val = data[this.DataName] != null ? (double)Convert.ToDouble(data[this.DataName]) : 0;
                this.ValueObject = val;
            }
            else
            {
                this.ValueObject = this.InitialValue;
            }
            if (this.FormatOptions == NumberFormatOptions.None)
            {
                _cultureInfo = UserSpecificCache.GetUserCulture();
            }
            else
            {
                // Cloning yields a writable copy, so the cached user culture is left unchanged and
                // a read-only culture does not throw when its number format is edited. Example:
                // with DecimalDigits 3 and the separator off, the copy gets NumberDecimalDigits 3
                // and an empty NumberGroupSeparator.
                var newCulture = (CultureInfo)UserSpecificCache.GetUserCulture().Clone();
                newCulture.NumberFormat.NumberDecimalDigits = this.DecimalDigits;
                newCulture.NumberFormat.NumberGroupSeparator = this.UseNumberGroupSeparator
                    ? this.NumberGroupSeparator
                    : string.Empty;
                _cultureInfo = newCulture;
            }
            // DecimalPlaces follows the chosen culture, so with FormatOptions None it takes the
            // user culture's digits rather than DecimalDigits.
            DecimalPlaces = _cultureInfo.NumberFormat.NumberDecimalDigits;
            this.ConsumeDataReturnValue = this.ValueObject;
        }

        /// <summary>
        /// Declares one input named DataName unless the box is output-only or has no name. The
        /// input is typed double whatever OutputType is, matching ConsumeData's conversion to
        /// double.
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                var result = new List<DataDescription>();
                if (!this.OutputOnly && !string.IsNullOrWhiteSpace(this.DataName))
                    result.Add(new DataDescription(new DecisionsNativeType(typeof(double)), this.DataName, false, false, true));
                return result.ToArray();
            }
        }

        public TorveNor.ValidationIssue[] GetRuntimeValidationIssues()
        {
            List<TorveNor.ValidationIssue> issues = new List<TorveNor.ValidationIssue>();

            // The bounds are checked only when UseMinMax is on.
            if (this.UseMinMax && (Convert.ToDouble(this.ValueObject) > this.Maximum || Convert.ToDouble(this.ValueObject) < this.Minimum))
                issues.Add(new ValidationIssue(this, $"Number should between {this.Minimum} and {this.Maximum}", null, BreakLevel.Fatal));

            return issues.ToArray();
        }

        /// <summary>
        /// Filled by ConsumeData; until it runs, DecimalPlaces is 0 and _cultureInfo is null.
        /// </summary>
        public int DecimalPlaces;
        public System.Globalization.CultureInfo _cultureInfo;
    }
}
