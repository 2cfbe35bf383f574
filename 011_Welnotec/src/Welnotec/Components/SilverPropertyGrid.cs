/*
 * Form component that declares one named input and, in object mode, emits the edited object under
 * a chosen output name. The input is either an object of a chosen Type or a string
 * context-provider id, depending on InputDataFrom. Outcome routing has three views: a required
 * list, an optional list, and NotUsedOnOutputs, which is computed as the remaining outcome paths.
 * The required and optional setters each remove their new entries from the other list. Every
 * editable property raises change notifications for the computed properties that read it. Read and
 * Save persist the routing lists and the type under matching keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Xml.Linq;

using TorveNor;
using TorveNor.Data;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.Form;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Utilities;

using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.Attributes;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Components
{
    public class SilverPropertyGrid : ContentBase<object>, ISilverFormDataProducer, IDataProducer, ISilverFormDataConsumer, IRuntimeValidationProvider
    {

        #region Routing

        /// <summary>
        /// Both routing lists start null. The reconciliation code and NotUsedOnOutputs treat null
        /// as empty, but the public getters return the raw field, so it can be null.
        /// </summary>
        private string[] requiredOnOutputs = null;
        private string[] optionalOnOutputs = null;
        public void FillOutcomePaths()
        {

        }
        #endregion


        #region ISilverFormDataProducer Members

        /// <summary>
        /// Adds one entry only in object mode, with a Type set and a non-empty OutputDataName;
        /// otherwise it returns an empty dictionary, never null. outcomePath is not consulted. The
        /// check here is IsNullOrEmpty, so a whitespace-only OutputDataName still produces an
        /// entry, although InputData uses IsNullOrWhiteSpace for its names.
        /// </summary>
        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>();
            if ( InputDataFrom == DataFrom.Object )
            {
                if ( Type != null && !string.IsNullOrEmpty(OutputDataName) )
                {
                    retVal.Add(OutputDataName, editedObject);
                }
            }
            return retVal;
        }

        private OutcomeScenarioData[] outcomeScenarios;
        public OutcomeScenarioData[] OutcomeScenarios
        {
            get { return outcomeScenarios; }
            private set { outcomeScenarios = value; }
        }
        #endregion

        #region ISilverFormDataConsumer Members

        public void ConsumeData(IDictionary<string, object> data)
        {
            //nothing to do here
        }

        /// <summary>
        /// Rebuilt on every get from the current mode, and it holds at most one entry. Object mode
        /// needs both Type and a non-whitespace InputDataName. Any other DataFrom value takes the
        /// else branch and declares a string-typed input named by ContextProviderIdDataName. For
        /// that reason, every setter of a property read here raises "InputData".
        /// </summary>
        public DataDescription[] InputData
        {
            get 
            {
                List<DataDescription> data = new List<DataDescription>();

                if ( InputDataFrom == DataFrom.Object )
                {
                    if (Type != null && !string.IsNullOrWhiteSpace(InputDataName))
                        data.Add(new DataDescription(Type, InputDataName));
                }
                else //From contextProviderId
                {
                    if ( !string.IsNullOrWhiteSpace(ContextProviderIdDataName) )
                        data.Add(new DataDescription(
                            new DecisionsNativeType(typeof(string)), ContextProviderIdDataName));
                }

                return data.ToArray();
            }
        }

        #endregion

        #region IRuntimeValidationProvider Members

        /// <summary>
        /// Reports no runtime issues, as an empty array rather than null.
        /// </summary>
        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            return new ValidationIssue[0];
        }

        #endregion

        #region Save/Read

        /// <summary>
        /// Calls base first, then assigns the fields directly. No change notifications fire and no
        /// required/optional reconciliation runs, so the stored lists are taken exactly as saved.
        /// The keys must match those written in Save.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            this.type = stream.GetValue<DecisionsType>("Type");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
            stream.Add("Type", type);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Also raises InputData and OutcomeScenarios, because InputData branches on this mode.
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Input Data From", new[] { "Input Data" })]
        public DataFrom InputDataFrom
        {
            get { return dataFrom; }
            set
            {
                dataFrom = value;
                OnPropertyChanged("InputDataFrom");

                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "ContextProviderId Data Name", new[] { "Input Data" })]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.ContextProviderId)]
        
        
        public string ContextProviderIdDataName
        {
            get { return providerIdDataName; }
            set
            {
                providerIdDataName = value;
                OnPropertyChanged("ContextProviderIdDataName");

                OnPropertyChanged("InputData");
            }
        }

        private string inputDataName;
        private DecisionsType type;
        [WritableValue]
        [PropertyClassification(1, "Type", new[] { "Input Data" })]
        [DecisionsTypePickerEditor]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        public DecisionsType Type
        {
            get { return type; }
            set
            {
                type = value;
                OnPropertyChanged("Type");

                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Input Data Name", new[] { "Input Data" })]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        public string InputDataName
        {
            get { return inputDataName; }
            set
            {
                inputDataName = value;
                OnPropertyChanged("InputDataName");

                OnPropertyChanged("InputData");
            }
        }

        /// <summary>
        /// Raises OutcomeScenarios but not InputData, since InputData does not read the output
        /// name.
        /// </summary>
        private string outputDataName;
        [WritableValue]
        [PropertyClassification(0, "Output Data Name", new[] { "Output Data" })]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        public string OutputDataName
        {
            get { return outputDataName; }
            set
            {
                outputDataName = value;
                OnPropertyChanged("OutputDataName");

                OnPropertyChanged("OutcomeScenarios");
            }
        }

        private object editedObject = null;
        private DataFrom dataFrom;
        private string providerIdDataName;
        private string[] paths;
        [PropertyHidden]
        public string[] Paths
        {
            // A null backing field reads as an empty array, so callers can enumerate the result
            // without a null check.
            get { return this.paths == null ? new string[0] : this.paths; }
            set
            {
                this.paths = value;
                OnPropertyChanged("Paths");
            }
        }
       
        private string[] outcomePaths;
        [PropertyHidden]
        public string[] OutcomePaths
        {
            // FillOutcomePaths runs before every read, and the result is whatever the outcomePaths
            // field then holds. Assignments are ignored.
            get 
            {
                this.FillOutcomePaths();
                return outcomePaths; 
            }
            set { }
        }

        [PropertyClassification(3, "Required Outcome Scenarios", new[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs
        {
            get { return this.requiredOnOutputs; }
            set
            {
                // This guard ends the mutual recursion. The Optional setter may assign
                // RequiredOnOutputs back, and an unchanged value returns here.
                if ( ArrayUtilities.AreEqual(this.requiredOnOutputs, value) )
                    return;

                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");

                // Example: optional [A,B] and new required [A,C]. A is removed, so optional
                // becomes [B]. The lengths differ (2 vs 1), so OptionalOnOutputs is set to [B].
                // Its setter finds nothing of [B] in required [A,C] and stops.
                List<string> optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                String pathValue;

                foreach ( String tempPathValue in this.requiredOnOutputs ?? new string[0] )
                {
                    pathValue = tempPathValue;
                    if ( optional.Contains(pathValue) )
                        optional.Remove(pathValue);
                }

                // The count comparison shows whether anything was removed. The property setter is
                // used rather than the field, so that its notifications and its own reconciliation
                // run. Remove drops one occurrence per required entry, so a duplicate in optional
                // survives this pass.
                if ( (this.optionalOnOutputs ?? new string[0]).Length != optional.Count )
                    this.OptionalOnOutputs = optional.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(4, "Optional Outcome Scenarios", new[] { "Output Data" })]
        public string[] OptionalOnOutputs
        {
            get { return this.optionalOnOutputs; }
            set
            {
                if ( ArrayUtilities.AreEqual(this.optionalOnOutputs, value) )
                    return;

                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");

                // Mirror of the required setter: strips the new optional paths out of the required
                // list.
                List<string> temp = new List<string>(this.requiredOnOutputs ?? new string[0]);
                String pathValue;

                foreach ( String tempPathValue in this.optionalOnOutputs ?? new string[0] )
                {
                    pathValue = tempPathValue;
                    if ( temp.Contains(pathValue) )
                        temp.Remove(pathValue);
                }

                if ( (this.requiredOnOutputs ?? new string[0]).Length != temp.Count )
                    this.RequiredOnOutputs = temp.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(5, "Not Used Outcome Scenarios", new[] { "Output Data" })]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Returns the outcome paths that are in neither list, keeping OutcomePaths order.
                // Example: OutcomePaths [A,B,C], required [A], optional [C] gives [B].
                string[] usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0]).ToArray();

                return (this.OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Assigning marks the given paths as unused by removing them from both lists;
                // paths left out of value are not added to either list. Example: required [A,B],
                // optional [C] and value [B,C] give required [A] and optional [].
                List<string> required = new List<string>(this.requiredOnOutputs ?? new string[0]);
                List<string> optional = new List<string>(this.optionalOnOutputs ?? new string[0]);

                String pathValue;
                foreach ( String tempPathValue in value ?? new string[0] )
                {
                    pathValue = tempPathValue;
                    if ( required.Contains(pathValue) )
                        required.Remove(pathValue);
                    if ( optional.Contains(pathValue) )
                        optional.Remove(pathValue);
                }

                if ( (this.requiredOnOutputs ?? new string[0]).Length != required.Count )
                    this.RequiredOnOutputs = required.ToArray();

                if ( (this.optionalOnOutputs ?? new string[0]).Length != optional.Count )
                    this.OptionalOnOutputs = optional.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }
        #endregion
    }
}
