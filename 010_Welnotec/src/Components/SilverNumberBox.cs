/*
 * Holds the settings of a numeric input: range, starting value, step, decimal places, editability,
 * output format, the bound data name, and which outcome paths the value is required on, optional
 * on or not used on. RequiredOnOutputs and OptionalOnOutputs are stored, and their setters keep
 * the two lists disjoint by removing entries that overlap with the other list. NotUsedOnOutputs is
 * not stored; it is computed as the entries of OutcomePaths found in neither list. Read and Save
 * carry the two stored lists through the stream fields directly, bypassing the setters. Most
 * setters also call OnPropertyChanged for related names such as OutcomeScenarios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage;

namespace Welnotec.Components
{
    public class SilverNumberBox : ContentBase<object>
    {
        private double increment = 1;
        private bool isEditable = true;
        private int minimum;
        private int maximum;
        private int decimalPlaces;
        private double initialValue;
        private bool outputAsInt;
        /// <summary>
        /// Output is decimal by default; OutputAsInt can switch it to integer.
        /// </summary>
        private NumericBoxOutputType outputType = NumericBoxOutputType.OutputAsDecimal;

        private string dataName;
        private bool outputOnly;
        private string[] outcomePaths;
        private string[] paths;


        public void FillOutcomePaths()
        {

        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // The fields are assigned directly, so none of the reconciliation between the lists
            // and none of the OnPropertyChanged calls run while loading. The lists come back
            // exactly as they were saved.
            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
        }

        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // These are saved under the same keys that Read uses, so the pair round-trips.
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
        }

        [WritableValue()]
        [PropertyClassification(50, "Minimum", new string[] { "Data" })]
        public int Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                // Each of Minimum, Maximum and InitialValue calls OnPropertyChanged for all three
                // names, whichever one is set. The setters store values without comparing them to
                // each other.
                this.minimum = value;
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("InitialValue");
            }
        }
        [WritableValue()]
        [PropertyClassification(60, "Maximum", new string[] { "Data" })]
        public int Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.maximum = value;
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("InitialValue");
            }
        }
        [WritableValue()]
        [PropertyClassification(70, "Initial Value", new string[] { "Data" })]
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
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
            }
        }

        [PropertyClassification(80, "Increment", new string[] { "Data" })]
        [NumberAboveRule(0)]
        [WritableValue()]
        public double Increment
        {
            get
            {
                return this.increment;
            }
            set
            {
                this.increment = value;
                this.OnPropertyChanged("Increment");
            }
        }
        [WritableValue()]
        [PropertyClassification(90, "Decimal Places", new string[] { "Data" })]
        public int DecimalPlaces
        {
            get
            {
                return this.decimalPlaces;
            }
            set
            {
                this.decimalPlaces = value;
                this.OnPropertyChanged("DecimalPlaces");
            }
        }
        [PropertyClassification(100, "IsEditable", new string[] { "Data" })]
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
                this.OnPropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// Gets or Sets the DataName
        /// </summary>
        [PropertyClassification(1, "Data Name", new string[] { "Data" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]

        public string DataName
        {
            get
            {
                return this.dataName;
            }
            set
            {
                // Changing the bound data name also calls OnPropertyChanged for InputData and
                // OutcomeScenarios.
                this.dataName = value;
                this.OnPropertyChanged("DataName");
                this.OnPropertyChanged("InputData");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        [WritableValue()]
        [PropertyClassification(110, "Output Type", new string[] { "Data" })]
        public NumericBoxOutputType OutputType
        {
            get
            {
                return this.outputType;
            }
            set
            {
                this.outputType = value;
                this.OnPropertyChanged("OutputType");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        [PropertyHidden()]
        [WritableValue()]
        public bool OutputAsInt
        {
            get
            {
                return this.outputAsInt;
            }
            set
            {
                // Only true affects OutputType: it sets OutputAsInt through the OutputType setter.
                // False leaves OutputType as it is, and no OnPropertyChanged call is made for
                // OutputAsInt itself.
                this.outputAsInt = value;
                if (this.outputAsInt)
                {
                    this.OutputType = NumericBoxOutputType.OutputAsInt;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the OutputOnly boolean
        /// </summary>
        [PropertyClassification(2, "Output only", new string[] { "Data" })]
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
        /// Gets the outcomePaths
        /// </summary>
        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                this.FillOutcomePaths();
                return this.outcomePaths;
            }
            set { }
        }
        /// <summary>
        /// Paths of visual form outcomes
        /// </summary>
        [PropertyHidden]
        public string[] Paths
        {
            get
            {
                // A null field reads as an empty array, so callers need no null check.
                return this.paths ?? new string[0];
            }
            set
            {
                this.paths = value;
                this.OnPropertyChanged("Paths");
            }
        }

        /// <summary>
        /// Gets or sets the required on outputs
        /// </summary>
        [TorveNor.Design.Properties.Attributes.StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        public string[] RequiredOnOutputs
        {
            get
            {
                return this.requiredOnOutputs;
            }
            set
            {
                // Assigning an equal array returns early. This also stops the Required and
                // Optional setters from calling each other again once the two lists agree.
                if (TorveNor.Utilities.ArrayUtilities.AreEqual<string>(this.requiredOnOutputs, value)) return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");
                // Worked example: with optional ["A","B"] and a new required list ["A","C"], "A"
                // is dropped from the optional copy, leaving ["B"]. The counts differ (2 vs 1), so
                // OptionalOnOutputs is set to ["B"]. Its setter finds nothing in the required list
                // to remove and stops there.
                List<string> optionals = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string s in this.requiredOnOutputs ?? new string[0])
                {
                    // List.Remove drops only the first match, so a value repeated in the optional
                    // list keeps its other copies.
                    if (optionals.Contains(s)) optionals.Remove(s);
                }
                // The other list is reassigned only when something was removed; lengths are
                // compared rather than contents.
                if ((this.optionalOnOutputs ?? new string[0]).Length != optionals.Count) this.OptionalOnOutputs = optionals.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        /// <summary>
        /// Gets or sets the optional on outputs
        /// </summary>
        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [TorveNor.Design.Properties.Attributes.StringList("OutcomePaths")]
        public string[] OptionalOnOutputs
        {
            get
            {
                return this.optionalOnOutputs;
            }
            set
            {
                if (TorveNor.Utilities.ArrayUtilities.AreEqual<string>(this.optionalOnOutputs, value)) return;
                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");
                // This mirrors the RequiredOnOutputs setter: entries that are now optional are
                // removed from the required list, and that list is reassigned only if its length
                // changed.
                List<string> required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                foreach (string s in this.optionalOnOutputs ?? new string[0])
                {
                    if (required.Contains(s)) required.Remove(s);
                }
                if ((requiredOnOutputs ?? new string[0]).Length != required.Count) RequiredOnOutputs = required.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        /// <summary>
        /// Gets or sets the not used on outputs
        /// </summary>
        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Data" })]

        [TorveNor.Design.Properties.Attributes.StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Entries in either stored list count as used. The result keeps the order of
                // OutcomePaths and is empty when OutcomePaths is null.
                var usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat((this.requiredOnOutputs ?? new string[0])).ToArray();
                return (this.OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                List<string> required = new List<string>((this.requiredOnOutputs ?? new string[0]));
                List<string> optional = new List<string>((this.optionalOnOutputs ?? new string[0]));
                // Each value named as not used is removed from both stored lists, and values found
                // in neither are ignored. Because NotUsedOnOutputs itself is not stored, only
                // these removals take effect.
                foreach (string s in (value ?? new string[0]))
                {
                    if (required.Contains(s)) required.Remove(s);
                    if (optional.Contains(s)) optional.Remove(s);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != required.Count) this.RequiredOnOutputs = required.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != optional.Count) this.OptionalOnOutputs = optional.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
    }
}
