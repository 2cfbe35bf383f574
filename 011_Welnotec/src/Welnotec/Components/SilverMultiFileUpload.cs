/*
 * Describes a multi-file upload component and the outcome scenarios on which its data is required,
 * optional or unused. RequiredOnOutputs and OptionalOnOutputs are kept disjoint: each setter
 * prunes its new names from the other list through that list's own setter. NotUsedOnOutputs is
 * derived as the outcome paths found in neither list, and its setter strips the given names from
 * both. Only the two lists are written by Save and read back by Read. The data-producing and
 * validation members return null or an empty array, and ProgressBarValues is a separate bindable
 * holder of file name and progress strings.
 */
using TorveNor.Design.Properties;
using TorveNor.Validation;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using System;
using System.Collections.Generic;
using System.Linq;

using TorveNor;
using TorveNor.Design.Flow.Mapping;

using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.Flow.Runtime;
using TorveNor.Utilities;
using TorveNor.Utilities.validation.Rules;
using System.ComponentModel;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public class SilverMultiFileUpload : ContentBase<object>, ISilverFormDataProducer, IRuntimeValidationProvider, ISilverFormAsyncDataProducer
    {
        /// <summary>
        /// The values 1 and 2 are explicit, so the enum's default zero matches neither member; the
        /// backing field is initialised to FileData.
        /// </summary>
        public enum MultiFileOutputType
        {
            FileData = 1,
            FileReference = 2
        }

        [WritableValue]
        [PropertyClassification(3, "Max FileSize(KB)", "Data")]
        [PropertyHiddenByValue("MultiOutputType", SilverMultiFileUpload.MultiFileOutputType.FileReference, true)]
        public int MaxFileSize
        {
            get
            {
                // A stored zero is replaced with 1024 on read, so 0 cannot be kept; negative
                // values pass through unchanged.
                if (maxFileSize == 0)
                    maxFileSize = 1024; // 1MB
                return maxFileSize;
            }
            set
            {
                maxFileSize = value;
                OnPropertyChanged("MaxFileSize");
            }
        }
        private int maxFileSize = 1024;

        [WritableValue]
        [PropertyClassification(2, "OutputType", "Data")]
        public MultiFileOutputType MultiOutputType
        {
            get { return multiFileOutputType; }
            set
            {
                multiFileOutputType = value;
                OnPropertyChanged("MultiOutputType");
                // Also raises OutcomeScenarios so listeners re-read the scenarios after the output
                // type changes.
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        private MultiFileOutputType multiFileOutputType = MultiFileOutputType.FileData;

        private string dataName;

        [PropertyClassification(0, "DataName", "Data")]
        [WritableValue]
        public string DataName
        {
            get { return dataName; }
            set
            {
                dataName = value;
                OnPropertyChanged("DataName");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        string[] requiredOnOutputs;

        string[] optionalOnOutputs;

        Dictionary<string, Object> asyncDataDictionary;

        [PropertyHidden]
        public Dictionary<string, object> AsyncDataDictionary
        {
            get { return asyncDataDictionary; }
            set { asyncDataDictionary = value; }
        }


        string[] paths;

        [PropertyHidden]
        public string[] Paths
        {
            // A null array is reported as empty, so callers can enumerate it without a null check.
            get { return paths == null ? new string[] { } : paths; }
            set
            {
                paths = value;
                OnPropertyChanged("Paths");

            }
        }

        string[] outcomePaths;

        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                // FillOutcomePaths runs on every read before the field is returned; the result can
                // still be null, which NotUsedOnOutputs treats as empty.
                FillOutcomePaths();
                return outcomePaths;
            }
            // Assignments are discarded; the value comes only from the getter.
            set { }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", "Data")]
        public string[] RequiredOnOutputs
        {
            get { return requiredOnOutputs; }
            set
            {
                // Equal arrays return early, which also ends the mutual calls with
                // OptionalOnOutputs.
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
                    return;

                this.requiredOnOutputs = value;
                OnPropertyChanged("RequiredOnOutputs");

                // Example: required [A], optional [B, C]; setting required to [B, D] prunes B and
                // calls OptionalOnOutputs with [C], whose own pruning removes nothing from [B, D]
                // and calls nothing back. List.Remove drops one copy per name, so a name listed
                // twice in the other list keeps one copy.
                List<String> list = new List<string>(optionalOnOutputs ?? new string[0]);
                foreach (string str in requiredOnOutputs ?? new string[0])
                    if (list.Contains(str))
                        list.Remove(str);
                // A length change detects pruning, and assigning through the property lets the
                // other list raise its own events.
                if ((optionalOnOutputs ?? new string[0]).Length != list.Count)
                    OptionalOnOutputs = list.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(4, "Optional Outcome Scenarios", "Data")]
        public string[] OptionalOnOutputs
        {
            get { return optionalOnOutputs; }
            set
            {
                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
                    return;

                this.optionalOnOutputs = value;
                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");

                // Mirrors RequiredOnOutputs: names that are now optional are removed from the
                // required list, which then raises its own events.
                List<String> list = new List<string>(requiredOnOutputs ?? new string[0]);
                foreach (string str in optionalOnOutputs ?? new string[0])
                    if (list.Contains(str))
                        list.Remove(str);
                if ((requiredOnOutputs ?? new string[0]).Length != list.Count)
                    RequiredOnOutputs = list.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(5, "Not Used Outcome Scenarios", "Data")]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Example: outcome paths [A, B, C], optional [A] and required [B] give [C]; a path
                // found in both lists is still excluded.
                string[] usedPaths = (optionalOnOutputs ?? new string[0]).Concat(requiredOnOutputs ?? new string[0]).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                List<String> rList = new List<string>(requiredOnOutputs ?? new string[0]);
                List<String> oList = new List<string>(optionalOnOutputs ?? new string[0]);
                // Each given name is removed once from each list; names in neither list are
                // ignored, and a null value changes nothing.
                foreach (string str in value ?? new string[0])
                {
                    if (rList.Contains(str))
                        rList.Remove(str);
                    if (oList.Contains(str))
                        oList.Remove(str);
                }
                // Only lists that actually lost entries are reassigned, so untouched lists raise
                // no events.
                if ((requiredOnOutputs ?? new string[0]).Length != rList.Count)
                    RequiredOnOutputs = rList.ToArray();
                if ((optionalOnOutputs ?? new string[0]).Length != oList.Count)
                    OptionalOnOutputs = oList.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", "Common")]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set
            {
                this.labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
            }
        }
        private LabelAttributes labelAttributes;

        OutcomeScenarioData[] outcomeScenarios;

        public void FillOutcomePaths()
        {
        }


        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            return null;
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get { return outcomeScenarios; }
            private set { outcomeScenarios = value; }
        }

        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            return new ValidationIssue[] { };
        }

        #region Saving

        /// <summary>
        /// Loads both lists straight into the fields, so unlike the setters no change events or
        /// cross-list pruning run on load.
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
            // Keys must match the ones Read uses for the round trip to work.
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
        }

        #endregion


        /// <summary>
        /// Bindable holder for one file's upload progress, kept as strings; every setter raises
        /// PropertyChanged, even when the value is unchanged.
        /// </summary>
        public class ProgressBarValues : INotifyPropertyChanged
        {
            string fileName;

            public string FileName
            {
                get { return fileName; }
                set
                {
                    fileName = value;
                    OnPropertyChanged("FileName");
                }
            }

            string percentValue;

            public string PercentValue
            {
                get { return percentValue; }
                set
                {
                    percentValue = value;
                    OnPropertyChanged("PercentValue");
                }
            }

            string progressValue;

            public string ProgressValue
            {
                get { return progressValue; }
                set
                {
                    progressValue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(String propname)
            {
                // Does nothing when no handler is attached.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propname));
            }
        }


        public Dictionary<string, object> ProduceAsyncData(string outcomePath)
        {
            return null;
        }
    }
}
