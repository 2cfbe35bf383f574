using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Utilities;
using TorveNor.Utilities.Data;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor;
using System.Globalization;

namespace Welnotec.Components
{
    /// <summary>
    /// Design-time model of the numeric box; it both consumes a double named by DataName and
    /// declares outcome scenarios that can require or accept its value.
    /// </summary>
    public class SilverNumberBox : ContentBase<object>, ISilverFormDataProducer, ISilverFormDataConsumer, IRuntimeValidationProvider, IRuntimeValidationRulesProvider
    {
        public const string DataCategoryName = "Data";

        private string[] outcomePaths;
        private string[] paths;
        private int minimum;
        private int maximum;
        private double initialValue;
        private double increment = 1;
        private bool isEditable = true;
        private bool outputAsInt;
        private NumericBoxOutputType outputType = NumericBoxOutputType.OutputAsDecimal;
        private string dataName;
        private bool outputOnly;
        private LabelAttributes labelAttributes;
        private bool useMinMax;
        private NumberFormatOptions formatOptions;
        private int? decimalDigits;
        private bool? useNumberGroupSeparator;
        private string numberGroupSeparator;

        [PropertyClassification(1, "Data Name", new[] { "Data" })]
        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue()]
        public string DataName
        {
            get { return this.dataName; }
            // InputData and OutcomeScenarios both depend on the name, so both are raised too.
            set
            {
                this.dataName = value;
                OnPropertyChanged("DataName");
                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(49, "Define Min And Max", new string[] { "Setup Data" })]
        [WritableValue]
        public bool UseMinMax
        {
            get
            {
                return this.useMinMax;
            }
            // Notifies only on an actual change, so re-setting the same value does not re-raise
            // hidden-state updates for Minimum and Maximum.
            set
            {
                if (this.useMinMax != value)
                {
                    this.useMinMax = value;
                    OnPropertyChanged(nameof(UseMinMax));
                }
            }
        }

        [WritableValue]
        [PropertyClassification(50, "Minimum", new string[] { "Setup Data" })]
        [PropertyHiddenByValue(nameof(UseMinMax), true, false)]
        public int Minimum
        {
            get { return minimum; }
            // No check ties Minimum to Maximum; both are only shown when UseMinMax is true but
            // keep their stored values when hidden.
            set
            {
                minimum = value;
                OnPropertyChanged("Minimum");
                OnPropertyChanged("Maximum");
                OnPropertyChanged("InitialValue");
            }
        }



        [WritableValue]
        [PropertyClassification(60, "Maximum", new string[] { "Setup Data" })]
        [PropertyHiddenByValue(nameof(UseMinMax), true, false)]
        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                OnPropertyChanged("Maximum");
                OnPropertyChanged("Minimum");
                OnPropertyChanged("InitialValue");
            }
        }

        [WritableValue]
        [PropertyClassification(70, "Initial Value", new string[] { "Setup Data" })]
        public double InitialValue
        {
            get
            {
                return this.initialValue;
            }
            set
            {
                this.initialValue = value;
                this.OnPropertyChanged("InitialValue");
                OnPropertyChanged("Maximum");
                OnPropertyChanged("Minimum");
            }
        }

        [WritableValue]
        [PropertyClassification(80, "Increment", new string[] { "Setup Data" })]
        [NumberAboveRule(0)]
        public double Increment
        {
            get
            {
                return this.increment;
            }
            set
            {
                increment = value;
                OnPropertyChanged(nameof(Increment));
            }
        }


        [PropertyClassification(81, "IsEditable", new string[] { "Setup Data" })]
        [WritableValue()]
        public bool IsEditable
        {
            get
            {
                return this.isEditable;
            }
            set
            {
                this.isEditable = value;
                OnPropertyChanged("IsEditable");
            }
        }

        //deprecated
        [WritableValue]
        [PropertyHidden]
        public bool OutputAsInt
        {
            get
            {
                return this.outputAsInt;
            }
            set
            {
                this.outputAsInt = value;
                if (outputAsInt)
                    this.OutputType = NumericBoxOutputType.OutputAsInt;
            }
        }

        [PropertyClassification(110, "Output Type", new string[] { "Data" })]
        [WritableValue()]
        public NumericBoxOutputType OutputType
        {
            get
            {
                return this.outputType;
            }
            // The output type decides what the box produces, so outcome scenarios are refreshed
            // too.
            set
            {
                this.outputType = value;
                this.OnPropertyChanged("OutputType");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(2, "Output only", new string[] { "Data" })]
        [WritableValue]
        public bool OutputOnly
        {
            get
            {
                return this.outputOnly;
            }
            // An output-only box reads no input, so InputData changes with this flag.
            set
            {
                this.outputOnly = value;
                OnPropertyChanged(nameof(OutputOnly));
                OnPropertyChanged(nameof(InputData));
            }
        }

        [PropertyClassification(121, "Format", new[] { "Data" })]
        [WritableValue()]
        public NumberFormatOptions FormatOptions
        {
            get { return this.formatOptions; }
            set
            {
                if (this.formatOptions != value)
                {
                    this.formatOptions = value;
                    OnPropertyChanged(nameof(FormatOptions));
                }
            }
        }

        [PropertyClassification(122, "Decimal Digits", new[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue(nameof(FormatOptions), NumberFormatOptions.None, true)]
        public int DecimalDigits
        {
            // A null backing field means never set, so the current UI culture's digit count is
            // shown; with en-US that is 2.
            get { return this.decimalDigits ?? CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalDigits; }
            set
            {
                // The null check forces the first assignment to be stored even when it equals the
                // culture default, so the value stops following the culture from then on.
                if (this.decimalDigits != value || this.decimalDigits == null)
                {
                    this.decimalDigits = value;
                    OnPropertyChanged(nameof(DecimalDigits));
                }
            }
        }

        [WritableValue]
        [PropertyClassification(123, "Show Number Group Separator", new[] { "Data" })]
        [PropertyHiddenByValue(nameof(FormatOptions), NumberFormatOptions.None, true)]
        public bool UseNumberGroupSeparator
        {
            // Unset means follow the culture: on when the culture has a non-empty group separator.
            get
            {
                return this.useNumberGroupSeparator ?? !string.IsNullOrEmpty(CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator);
            }
            set
            {
                this.useNumberGroupSeparator = value;
                OnPropertyChanged(nameof(UseNumberGroupSeparator));
            }
        }

        [WritableValue]
        [PropertyClassification(124, "Number Group Separator", new[] { "Data" })]
        [PropertyHiddenByValue(nameof(UseNumberGroupSeparator), false, true)]
        [PropertyHiddenByValue(nameof(FormatOptions), NumberFormatOptions.None, true)]
        public string NumberGroupSeparator
        {
            // Falls back to the culture separator while unset, for example "," under en-US.
            get
            {
                return this.numberGroupSeparator ?? CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;
            }
            set
            {
                this.numberGroupSeparator = value;
                OnPropertyChanged(nameof(NumberGroupSeparator));
            }
        }

        [PropertyHidden]
        public string[] OutcomePaths
        {
            // Recomputed on every read so the list reflects the current setup; the setter ignores
            // input so the value cannot be overwritten from outside.
            get
            {
                FillOutcomePaths();
                return outcomePaths;
            }
            set { }
        }

        [PropertyHidden]
        public string[] Paths
        {
            // Never returns null; an unset list reads as empty.
            get { return this.paths ?? new string[0]; }
            set
            {
                this.paths = value;
                OnPropertyChanged(nameof(Paths));
            }
        }

        private string[] requiredOnOutputs;
        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new[] { "Data" })]
        public string[] RequiredOnOutputs
        {
            get
            {
                return requiredOnOutputs;
            }
            // Returns early on equal arrays so the cross-updates with OptionalOnOutputs cannot
            // recurse forever.
            set
            {
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
                    return;

                this.requiredOnOutputs = value;
                OnPropertyChanged(nameof(RequiredOnOutputs));

                // A scenario may be required or optional, never both: anything now required is
                // taken out of the optional list. Example: optional {A,B}, required set to {B}
                // leaves optional {A}.
                var optionals = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string required in this.requiredOnOutputs ?? new string[0])
                {
                    if (optionals.Contains(required))
                        optionals.Remove(required);
                }
                // Assigns only when something was removed, to avoid a pointless setter call and
                // its notifications.
                if ((this.optionalOnOutputs ?? new string[0]).Length != optionals.Count)
                    OptionalOnOutputs = optionals.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged(nameof(OutcomeScenarios));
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
                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
                    return;

                this.optionalOnOutputs = value;
                OnPropertyChanged(nameof(OptionalOnOutputs));
                OnPropertyChanged("UseAdditionalOutputProperties");

                // Mirror of the rule in RequiredOnOutputs: newly optional scenarios leave the
                // required list.
                var optionals = new List<string>(this.requiredOnOutputs ?? new string[0]);
                foreach (string required in this.optionalOnOutputs ?? new string[0])
                {
                    if (optionals.Contains(required))
                        optionals.Remove(required);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != optionals.Count)
                    RequiredOnOutputs = optionals.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged(nameof(OutcomeScenarios));
            }
        }


        [PropertyClassification(5, "Not Used Outcome Scenarios", new[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs
        {
            // Derived rather than stored: every outcome path that is neither required nor
            // optional. Example: paths {A,B,C}, required {A}, optional {B} gives {C}.
            get
            {
                var usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0]).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            // Marking a scenario unused works by removing it from both lists; names in neither
            // list are ignored, and a null value changes nothing.
            set
            {
                var required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                var optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string notUsed in value ?? new string[0])
                {
                    if (required.Contains(notUsed))
                        required.Remove(notUsed);

                    if (optional.Contains(notUsed))
                        optional.Remove(notUsed);
                }

                if ((this.requiredOnOutputs ?? new string[0]).Length != required.Count)
                    RequiredOnOutputs = required.ToArray();

                if ((this.optionalOnOutputs ?? new string[0]).Length != optional.Count)
                    OptionalOnOutputs = optional.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged(nameof(OutcomeScenarios));
            }
        }


        public void FillOutcomePaths()
        {
        }

        public System.Collections.Generic.Dictionary<string, object> ProduceData(string outcomePath)
        {
            return null;
        }

        private OutcomeScenarioData[] outcomeSenarios;
        public OutcomeScenarioData[] OutcomeScenarios
        {
            get { return this.outcomeSenarios; }
            private set { this.outcomeSenarios = value; }
        }

        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData
        {
            get
            {
                var inputData = new List<DataDescription>();
                if (!this.OutputOnly && !string.IsNullOrWhiteSpace(this.DataName))
                {
                    // The double input is declared only when the box reads data and has a usable
                    // name; otherwise the list is empty, never null.
                    inputData.Add(new DataDescription((DecisionsNativeType)typeof(double), this.DataName, false, false, true));
                }
                return inputData.ToArray();
            }
        }

        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            return new ValidationIssue[0];
        }

        /// <summary>
        /// The two scenario lists are read straight into the fields, bypassing the setters so
        /// loading neither rebalances the lists nor raises change events.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
        }

        /// <summary>
        /// Written under the same keys that Read expects; renaming either side breaks stored forms.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);

            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
        }

        public string[] RunCustomRulesOnValueChange
        {
            get { return new string[] { }; }
        }

        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new[] { "Common" })]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return this.labelAttributes;
            }
            set
            {
                this.labelAttributes = value;
                base.OnPropertyChanged("LabelAttributes");
            }
        }
    }
}
