/*
 * Designer model of a file-upload form component. It holds the data name, label, output type and
 * maximum size, and splits the component's outcome paths into required, optional and not-used
 * lists. The setters for these three lists keep required and optional disjoint by pruning each
 * other, and each prune goes through the other setter. Read and Save persist the required and
 * optional lists after the base state. The component advertises only the ValueChanged form event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Utilities;
using TorveNor.Data.DataTypes;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
    public sealed class SilverFileUpload : ContentBase<object>, ISilverFormDataProducer, IRuntimeValidationProvider, IRuntimeValidationRulesProvider, ISilverFormEventsProvider, Decisions.Silverlight.UI.Forms.IFormComponent, ISilverFormAsyncDataProducer
    {
        /// <summary>
        /// The members start at 1, so default(FileOutputType) is 0, which matches no member; the
        /// OutputType getter maps that 0 to ByteArray.
        /// </summary>
        public enum FileOutputType
        {
            FileData=1,
            ByteArray=2,
            FileReference=3
        }
        private string dataName;
        private string fileLabel;
        /// <summary>
        /// The designer label gives the unit as KB, so 1024 stands for 1024 KB.
        /// </summary>
        private int maxFileSize = 1024;
        /// <summary>
        /// The field starts at FileData, so the getter's fallback to ByteArray only applies when 0
        /// is stored, for example by assignment or loading.
        /// </summary>
        private FileOutputType outputType = FileOutputType.FileData;
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;

        private string[] paths;
        private string[] outcomePaths;
        private string[] validationRules;
        private LabelAttributes labelAttributes;

        OutcomeScenarioData[] outcomeScenarios;

        public void FillOutcomePaths()
        {
        }

        public Dictionary<string, object> ProduceData(string outcomePath)
        {

            return null;
        } 

        public OutcomeScenarioData[] OutcomeScenarios { get => outcomeScenarios; private set => outcomeScenarios = value; }



        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            return new ValidationIssue[0];
        }

        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            // Base state is read first, then the two lists under the same keys Save writes. The
            // fields are set directly, so loading skips the setters' pruning and notifications.
            base.Read(stream);

            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");

        }

        public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
        {
            // The keys written here must match those read back in Read, or the lists come back
            // null.
            base.Save(stream);

            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
        }


        [WritableValue]
        [PropertyClassification(0, "DataName", new string[] { "Data" })]
        public string DataName
        {
            get { return this.dataName; }
            set 
            { 
                this.dataName = value;
                OnPropertyChanged("DataName");
                // A name change also raises a change for OutcomeScenarios.
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "File Label", new string[] { "Data" })]
        public string FileLabel
        {
            get { return this.fileLabel; }
            set 
            { 
                this.fileLabel = value;
                OnPropertyChanged("FileLabel");
            }
        }


        [PropertyClassification(2, "OutputType", new string[] { "Data" })]
        [WritableValue]
        public FileOutputType OutputType 
        { 
            get { 
                return this.outputType == default(FileOutputType) ?
                    FileOutputType.ByteArray : this.outputType; }
            set
            {
                // Both property names are passed, so an output type change is announced for
                // OutputType and OutcomeScenarios together.
                this.ChangeProperty(ref this.outputType, value, "OutputType", "OutcomeScenarios");
            }
        }

        /// <summary>
        /// The size limit is hidden when the output is FileReference.
        /// </summary>
        [PropertyHiddenByValue("OutputType", FileOutputType.FileReference, true)]
        [WritableValue]
        [PropertyClassification(3, "Max FileSize(KB)", new string[] { "Data" })]
        public int MaxFileSize { 
            get { return this.maxFileSize; }
            set
            {
                this.maxFileSize = value;
                OnPropertyChanged("MaxFileSize");
            }
        }

        [PropertyHidden]
        public string[] Paths
        {
            // A null list is returned as an empty array, so callers need not check for null.
            get { return this.paths == null ? new string[0] : this.paths; }
            set
            {
                this.paths = value;
                OnPropertyChanged("Paths");
            }
        }

        [PropertyHidden]
        public string[] OutcomePaths 
        {
            get
            {
                // The outcomePaths field may be null; NotUsedOnOutputs guards it with ?? before
                // use.
                this.FillOutcomePaths();
                return this.outcomePaths;
            }
            set
            {
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        public string[] RequiredOnOutputs
        {
            get { return this.requiredOnOutputs; }
            set
            {
                // This equality short-circuit lets the required and optional setters call each
                // other without looping. Example: required [A,B] and optional [B,C]: setting
                // required to [A,B] prunes optional to [C], the optional setter then finds nothing
                // to remove from [A,B], and the chain stops.
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
                    return;

                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");

                List<String> notUsed = new List<string>(this.optionalOnOutputs ?? new string[0]);

                foreach (string key in this.requiredOnOutputs ?? new string[0])
                {
                    // Remove drops only the first match, so if optional held [B,B] and required
                    // gets [B], one B stays in optional.
                    if (notUsed.Contains(key))
                        notUsed.Remove(key);
                }

                // Comparing lengths detects whether anything was removed; the other setter is only
                // re-entered when the optional list actually shrank.
                if((this.optionalOnOutputs ?? new string[0]).Length != notUsed.Count)
                    this.OptionalOnOutputs = notUsed.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] OptionalOnOutputs
        {
            get { return this.optionalOnOutputs; }
            set
            {

                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
                    return;

                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");

                List<String> notUsed = new List<string>(this.requiredOnOutputs ?? new string[0]);

                // This mirrors the required setter: any required path now listed as optional is
                // removed from the required list.
                foreach (string key in this.optionalOnOutputs ?? new string[0])
                {
                    if (notUsed.Contains(key))
                        notUsed.Remove(key);
                }

                if ((this.requiredOnOutputs ?? new string[0]).Length != notUsed.Count)
                    this.RequiredOnOutputs = notUsed.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Not-used means outcome paths in neither list. For example, paths [X,Y,Z] with
                // required [X] and optional [Y] yield [Z]; a null OutcomePaths yields an empty
                // array.
                string[] usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0]).ToArray();

                return (this.OutcomePaths ?? new string[0])
                    .Where(p =>  !usedPaths.Contains(p) ).ToArray();
            }
            set
            {
                // The setter only removes: each given key is taken out of both lists, and keys in
                // neither list are ignored. For example, setting [Y] with required [X] and
                // optional [Y] leaves optional empty.
                List<String> required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                List<String> optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                
                    foreach (string key in value ?? new string[0])
                    {
                        if (required.Contains(key))
                            required.Remove(key);

                        if (optional.Contains(key))
                            optional.Remove(key);
                    }

                // Each reassignment runs through the list setters, which re-check the other list
                // and raise their own notifications.
                if ((this.requiredOnOutputs ?? new string[0]).Length != required.Count)
                    this.RequiredOnOutputs = required.ToArray();

                if ((this.optionalOnOutputs ?? new string[0]).Length != optional.Count)
                    this.OptionalOnOutputs = optional.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");

            }
        }

        [WritableValue]
        [StringList("AllRules")]
        [PropertyClassification(6, "Run Rules On Change", new string[] { "Data" })]
        [PropertyHiddenByValue("FormHasRules", false, true)]
        public string[] RunCustomRulesOnValueChange
        {
            get
            {
                // These are the rule names chosen to run when the value changes; the property is
                // hidden when FormHasRules is false.
                return this.validationRules; 
            }
            set
            {
                this.validationRules = value;
                this.OnPropertyChanged("RunCustomRulesOnValueChange");
            }
        }

        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new string[]{"Common"})]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return this.labelAttributes;
            }
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        public SilverFormEvent[] ProvidedEvents
        {
            get
            {
                // A new one-element array is built on each read, so ValueChanged is the only event
                // offered.
                return new SilverFormEvent[] { SilverFormEvents.ValueChanged };
            }
        }

        [PropertyHidden]
        public Dictionary<string, object> AsyncDataDictionary
        {
            get;
            set;
        }

        public Dictionary<string, object> ProduceAsyncData(string outcomePath)
        {
            return null;
        }
    }
}
