/*
 * Holds the design-time settings of a content element that takes input either from a context
 * provider or from a typed object, and sorts outcome paths into required, optional and unused
 * groups. Each setter stores its field and raises change notifications for its own name and for
 * dependent names such as InputData and OutcomeScenarios, so anything bound to those refreshes.
 * Setting the required or the optional list removes its entries from the other list.
 * NotUsedOnOutputs is computed from OutcomePaths minus both lists. Read and Save persist the two
 * outcome lists and the type under fixed keys.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.IntegrationSystem.HostedWebservice;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Actions;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components.Enums;
using Welnotec.Components.Methods;
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Utilities;

namespace Welnotec.Components
{
    public class SilverPropertyGrid : ContentBase<object>
    {
        /// <summary>
        /// Runs the base read first, then loads the fields directly rather than through the
        /// setters. No change notifications fire, and the required and optional lists are not
        /// pruned against each other on load. The keys must match the ones written in Save.
        /// </summary>
        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);

            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            this.type = stream.GetValue<DecisionsType>("Type");
        }

        /// <summary>
        /// Writes the same three keys that Read looks up, after the base save. The other settings
        /// of this class are not written by this method.
        /// </summary>
        public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
        {
            base.Save(stream);

            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
            stream.Add("Type", this.type);
        }

       

        #region InputData

        /// <summary>
        /// Data From ProviderId or Object
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Input Data From", new string[] { "Input Data" })]
        public DataFrom InputDataFrom
        {
            get
            {
                return this.dataFrom;
            }
            // Notifies even when the value is unchanged. InputData and OutcomeScenarios are raised
            // too, so anything bound to them refreshes when the input source changes.
            set
            {
                this.dataFrom = value;
                this.OnPropertyChanged("InputDataFrom");
                this.OnPropertyChanged("InputData");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// Data From ProviderId
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "ContextProviderId Data Name", new string[] { "Input Data" })]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.ContextProviderId)]
        public string ContextProviderIdDataName
        {
            get
            {
                return this.providerIdDataName;
            }
            set
            {
                this.providerIdDataName = value;
                this.OnPropertyChanged("ContextProviderIdDataName");
                this.OnPropertyChanged("InputData");
            }
        }

        /// <summary>
        /// Data from Object
        /// </summary>
        [PropertyClassification(1, "Type", new string[] { "Input Data" })]
        [PropertyEditor("Welnotec.Editors.DecisionsTypePickerEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        public DecisionsType Type
        {
            get
            {
                return this.type;
            }
            // A new type re-announces InputData and OutcomeScenarios along with Type, the same as
            // a change of InputDataFrom does.
            set
            {
                this.type = value;
                this.OnPropertyChanged("Type");
                this.OnPropertyChanged("InputData");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        /// <summary>
        /// Data From Object
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        [PropertyClassification(2, "Input Data Name", new string[] { "Input Data" })]
        public string InputDataName
        {
            get
            {
                return this.inputDataName;
            }
            set
            {
                this.inputDataName = value;
                this.OnPropertyChanged("InputDataName");
                this.OnPropertyChanged("InputData");
            }
        }

        #endregion

        #region OutputData
        /// <summary>
        /// Data To Object
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        [PropertyClassification(0, "Output Data Name", new string[] { "Output Data" })]
        public string OutputDataName
        {
            get
            {
                return this.outputDataName;
            }
            set
            {
                this.outputDataName = value;
                this.OnPropertyChanged("OutputDataName");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyHidden]
        public string[] Paths
        {
            // Reads as an empty array instead of null when nothing has been assigned, so callers
            // can enumerate without a null check. The setter still stores null as given.
            get { return this.paths == null ? new string[0] : this.paths; }
            set
            {
                this.paths = value;
                this.OnPropertyChanged("Paths");
            }
        }
        [PropertyHidden]
        public string[] OutcomePaths
        {
            // FillOutcomePaths runs on every read before the field is returned, so the result is
            // whatever outcomePaths holds once that call finishes. The three outcome lists name
            // this property in their StringList attributes.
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
        /// Required outcome scenarios
        /// </summary>
        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Output Data" })]
        public string[] RequiredOnOutputs
        {
            get
            {
                return this.requiredOnOutputs;
            }
            // The early return skips all notifications when AreEqual reports no change. After
            // storing, each new required entry is taken out of a copy of the optional list.
            // OptionalOnOutputs is reassigned only if that copy shrank. The two lists then share
            // no entries, so the optional setter finds nothing to remove from required and the
            // chain stops. Example: optional A,B with new required B gives optional A, and
            // required stays B.
            set
            {
                if (ArrayUtilities.AreEqual<string>(this.requiredOnOutputs, (IEnumerable<string>)value))
                    return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");
                List<string> stringList = new List<string>((IEnumerable<string>)((object)this.optionalOnOutputs ?? (object)new string[0]));
                foreach (string str in this.requiredOnOutputs ?? new string[0])
                {
                    // List.Remove drops only the first match, so one copy is removed for each
                    // matching required entry.
                    if (stringList.Contains(str))
                        stringList.Remove(str);
                }
                // A removal is detected by comparing lengths. If the length is unchanged, nothing
                // overlapped and the optional setter is not called.
                if ((this.optionalOnOutputs ?? new string[0]).Length != stringList.Count)
                    this.OptionalOnOutputs = stringList.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        /// <summary>
        /// Optional outcome scenarios
        /// </summary>
        [StringList("OutcomePaths")]
        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Output Data" })]
        public string[] OptionalOnOutputs
        {
            get { return this.optionalOnOutputs; }
            // Mirrors the required setter: entries of the new optional list are removed from a
            // copy of required, which is written back only if it shrank. This setter also raises
            // UseAdditionalOutputProperties. Example: required A,B with new optional A gives
            // required B.
            set
            {
                if (ArrayUtilities.AreEqual<string>(this.optionalOnOutputs, (IEnumerable<string>)value)) return;
                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");
                List<string> l = new List<string>((IEnumerable<string>)((object)this.requiredOnOutputs ?? (object)new string[0]));
                foreach (string p in this.optionalOnOutputs ?? new string[0])
                {
                    if (l.Contains(p)) l.Remove(p);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != l.Count)
                    this.RequiredOnOutputs = l.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        /// <summary>
        /// Not Used Outcomes
        /// </summary>
        [StringList("OutcomePaths")]
        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Output Data" })]
        public string[] NotUsedOnOutputs
        {
            // Computed on each read and not stored. Returns every outcome path found in neither
            // list, in OutcomePaths order. Example: paths A,B,C with required A and optional B
            // gives C. A null OutcomePaths yields an empty array.
            get 
            {
                string[] usedPaths = ((this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0])).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            // The assigned array is not stored. Each listed path is removed from copies of both
            // lists, and each list is written back through its own setter only if it lost entries,
            // so the path then shows up as unused. Example: required A, optional B, value A leaves
            // required empty and optional B. A null value changes nothing.
            set 
            {
                List<string> l = new List<string>((IEnumerable<string>)((object)this.requiredOnOutputs ?? (object)new string[0]));
                List<string> o = new List<string>((IEnumerable<string>)((object)this.optionalOnOutputs ?? (object)new string[0]));
                foreach (string p in value ?? new string[0])
                {
                    if (l.Contains(p))
                        l.Remove(p);
                    if (o.Contains(p))
                        o.Remove(p);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != l.Count)
                    this.RequiredOnOutputs = l.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != o.Count)
                    this.OptionalOnOutputs = o.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        #endregion


        #region Fields

        /// <summary>
        /// Fills outcome paths - list of all possible outcome paths
        /// </summary>
        public void FillOutcomePaths()
        {
        }

        /// <summary>
        /// The property setters keep these two lists free of shared entries, but Read fills them
        /// without that pruning.
        /// </summary>
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;
        private DecisionsType type;
        private string inputDataName;
        private string outputDataName;
        private object editedObject;
        private DataFrom dataFrom;
        private string providerIdDataName;
        private string[] paths;
        private string[] outcomePaths;
        #endregion
    }
}
