/*
 * Implements a property-grid form component that edits an object taken from form data, or sets up
 * a context editor from a provider id, depending on InputDataFrom. In Object mode ConsumeData
 * reads the object named by InputDataName and wraps it for display, and ProduceData later returns
 * that same object under OutputDataName. Outcome paths are divided among required, optional and
 * not-used lists, and the setters keep these lists from overlapping. OutcomeScenarios and
 * InputData are rebuilt on each read from the current settings. Only the two outcome lists and
 * Type are persisted explicitly through Read and Save.
 */
using TorveNor;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.Utilities.validation.Rules;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.ConfigurationStorage;

namespace Welnotec.Components
{
    /// <summary>
    /// Every input, output and scenario member branches on InputDataFrom, so changing it changes
    /// what the component asks for and produces.
    /// </summary>
    public class SilverPropertyGrid : ContentBase<Object>, ISilverFormDataProducer, ISilverFormDataConsumer, IRuntimeValidationProvider
    {
        /// <summary>
        /// Outcome paths that must carry the output object; kept disjoint from optionalOnOutputs by
        /// the setters.
        /// </summary>
        private string[] requiredOnOutputs;

        /// <summary>
        /// Outcome paths where the output object is optional.
        /// </summary>
        private string[] optionalOnOutputs;

        [PropertyClassification(0, "Input Data From", new string[] { "Input Data" })]
        [WritableValue()]
        public DataFrom InputDataFrom
        {
            get
            {
                return this.dataFrom;
            }

            set
            {
                // InputData and OutcomeScenarios are raised too because both are computed from the
                // data source mode.
                this.dataFrom = value;
                this.OnPropertyChanged("InputDataFrom");
                this.OnPropertyChanged("InputData");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(1, "ContextProviderId Data Name", new string[] { "Input Data" })]
        [PropertyHiddenByValue(("InputDataFrom"), DataFrom.ContextProviderId, false)]
        [WritableValue()]
        public string ContextProviderIdDataName
        {
            get
            {
                return this.providerIdDataName;
            }

            set
            {
                this.providerIdDataName = value;
                this.OnPropertyChanged("ProviderIdDataName");
                // InputData is raised because in provider mode it is derived from this name.
                this.OnPropertyChanged("InputData");
            }
        }


        private DecisionsType type;

        [PropertyHiddenByValue(("InputDataFrom"), DataFrom.Object, false)]
        [PropertyClassification(1, "Type", new string[] { "Input Data" })]
        [WritableValue()]
        [DecisionsTypePickerEditor()]
        public DecisionsType Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
                this.OnPropertyChanged("Type");
                // Type feeds both the input description and every outcome scenario description.
                this.OnPropertyChanged("InputData");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        private string inputDataName;

        [PropertyHiddenByValue(("InputDataFrom"), DataFrom.Object, false)]
        [PropertyClassification(2, "Input Data Name", new string[] { "Input Data" })]
        [WritableValue()]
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

        private string outputDataName;

        [PropertyClassification(0, "Output Data Name", new string[] { "Output Data" })]
        [PropertyHiddenByValue(("InputDataFrom"), DataFrom.Object, false)]
        [WritableValue()]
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

        /// <summary>
        /// Holds the object last received in ConsumeData; ProduceData hands back this reference.
        /// </summary>
        private Object editedObject;

        [PropertyHidden()]
        public String[] Paths
        {
            get
            {
                // Never returns null, so callers can enumerate without checking.
                return this.paths == null ? new String[0] : this.paths;
            }

            set
            {
                this.paths = value;
                this.OnPropertyChanged("Paths");
            }
        }
        private DataFrom dataFrom;
        private string providerIdDataName;
        private String[] paths;

        [PropertyHidden()]
        public String[] OutcomePaths
        {
            get
            {
                // The getter calls FillOutcomePaths before returning the field; the setter
                // discards any assigned value.
                this.FillOutcomePaths();
                return this.outcomePaths;
            }

            set
            {
            }
        }
        private String[] outcomePaths;

        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public String[] RequiredOnOutputs
        {
            get
            {
                return this.requiredOnOutputs;
            }

            set
            {
                // Equal arrays return early, which also stops the mutual calls between this setter
                // and OptionalOnOutputs.
                if (ArrayUtilities.AreEqual(requiredOnOutputs, value)) return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");
                // Removes newly required paths from the optional list. For example, with optional
                // [A, B] and required set to [A], newList becomes [B]; its count 1 differs from 2,
                // so OptionalOnOutputs is set to [B], and that setter finds nothing to strip from
                // [A] and stops.
                List<string> newList = new List<string>(optionalOnOutputs ?? new string[] { });
                foreach (string str in this.requiredOnOutputs ?? new string[] { })
                {
                    if (newList.Contains(str))
                        newList.Remove(str);
                }

                // Comparing counts avoids a needless reassignment, and with it extra
                // notifications, when there was no overlap.
                if ((this.optionalOnOutputs ?? new string[] { }).Length != newList.Count)
                    this.OptionalOnOutputs = newList.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public String[] OptionalOnOutputs
        {
            get
            {
                return this.optionalOnOutputs;
            }

            set
            {
                if (ArrayUtilities.AreEqual(optionalOnOutputs, value)) return;
                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");
                // Same pairing in reverse: paths made optional are dropped from the required list.
                List<string> newList = new List<string>(requiredOnOutputs ?? new string[] { });
                foreach (string str in this.optionalOnOutputs ?? new string[] { })
                {
                    if (newList.Contains(str))
                        newList.Remove(str);
                }

                if ((this.requiredOnOutputs ?? new string[] { }).Length != newList.Count)
                    this.RequiredOnOutputs = newList.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public String[] NotUsedOnOutputs
        {
            get
            {
                // Derived, not stored: every outcome path that is neither required nor optional.
                string[] usedPaths = (optionalOnOutputs??new string[]{}).Concat(requiredOnOutputs ?? new string[] { }).ToArray();
                return (OutcomePaths ?? new string[] { }).Where(p => !usedPaths.Contains(p)).ToArray();
            }

            set
            {
                // Assigning a not-used list removes those paths from both other lists; each list
                // is reassigned through its setter only if it shrank.
                List<string> newReq = new List<string>(requiredOnOutputs ?? new string[] { });
                List<string> newOpt = new List<string>(optionalOnOutputs ?? new string[] { });

                foreach (string str in value ?? new string[] { })
                {
                    if (newReq.Contains(str))
                        newReq.Remove(str);
                    if (newOpt.Contains(str))
                        newOpt.Remove(str);
                }

                if ((this.requiredOnOutputs ?? new string[] { }).Length != newReq.Count)
                    this.RequiredOnOutputs = newReq.ToArray();

                if ((this.optionalOnOutputs ?? new string[] { }).Length != newOpt.Count)
                    this.OptionalOnOutputs = newOpt.ToArray();

                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        public void FillOutcomePaths()
        {
        }

        /// <summary>
        /// Exposed directly and returned from ConsumeData in both modes as the consumer result.
        /// </summary>
        public ContextEditor TypedContent = new ContextEditor();

        private Object consumeDataReturnValue;

        /// <summary>
        /// outcomePath is not consulted, so every outcome gets the same data; outside Object mode,
        /// or without Type and OutputDataName, the dictionary is empty.
        /// </summary>
        public Dictionary<String, Object> ProduceData(String outcomePath)
        {
            Dictionary<String, Object> result = new Dictionary<String, Object>();

            if (InputDataFrom == DataFrom.Object)
            {
                if (this.Type != null && !string.IsNullOrEmpty(this.OutputDataName))
                {
                    result.Add(OutputDataName, this.editedObject);
                }
            }

            return result;
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                // Provider mode produces no outcome data, so no scenarios are declared.
                if (InputDataFrom == DataFrom.ContextProviderId)
                    return new OutcomeScenarioData[0];
                if (string.IsNullOrWhiteSpace(this.OutputDataName) || this.Type == null)
                    return new OutcomeScenarioData[0];

                DataDescription ddes = new DataDescription(this.Type, this.OutputDataName);

                List<OutcomeScenarioData> result = new List<OutcomeScenarioData>();

                foreach (string str in this.RequiredOnOutputs ?? new String[0])
                    result.Add(new OutcomeScenarioData(str, new DataDescription[] { new DataDescription(this.Type, this.OutputDataName, false, false, false) }));

                // Except drops paths already listed as required and any duplicates, so a path that
                // appears in both lists is declared once, as required.
                foreach (string str in (this.OptionalOnOutputs ?? new String[0]).Except(this.RequiredOnOutputs ?? new String[0]))
                    result.Add(new OutcomeScenarioData(str, new DataDescription[] { new DataDescription(this.Type, this.OutputDataName, false, true, false) }));

                return result.ToArray();
            }
        }


        public Object ConsumeDataReturnValue 
        { 
            get
            {
                return this.consumeDataReturnValue;
            }       

            set
            {
                this.consumeDataReturnValue = value;
            }
        }

        public void ConsumeData(IDictionary<String, Object> data)
        {
            if(InputDataFrom == DataFrom.Object)
            {
                if (!string.IsNullOrEmpty(InputDataName))
                {
                    // Only a non-empty dictionary replaces editedObject; an empty one keeps the
                    // previously received object.
                    if (data.Count > 0)
                        this.editedObject = data[InputDataName];

                    TypedContent.IsObject = true;

                    // The grid is fed a wrapper holding the edited object and the output name, set
                    // as ControlData.
                    PropertyGridDynamicObject pgo = new PropertyGridDynamicObject();
                    pgo.DataObject = editedObject;
                    pgo.OutputDataName = OutputDataName;

                    this.ControlData = pgo;
                }
            }
            else
            {
                // The value under the provider-id name is cast to string, so a value of another
                // type raises InvalidCastException; with no name configured, providerId is null.
                string providerId = ContextProviderIdDataName == null ? null : (string)data[ContextProviderIdDataName];
                
                // A null or empty id leaves the context editor unchanged.
                if (!string.IsNullOrEmpty(providerId))
                {
                    TypedContent.SetContextBuilder(providerId);
                }
            }

            // Runs in both modes, so the consumer result is always the TypedContent instance.
            this.ConsumeDataReturnValue = TypedContent;
        }


        public DataDescription[] InputData
        {
            get
            {
                List<DataDescription> result = new List<DataDescription>();

                // Object mode needs Type and a name; provider mode asks for a single string under
                // ContextProviderIdDataName.
                if (InputDataFrom == DataFrom.Object)
                {
                    if (this.Type != null && !String.IsNullOrWhiteSpace(this.InputDataName))
                        result.Add(new DataDescription(Type, this.InputDataName));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(ContextProviderIdDataName))
                        result.Add(new DataDescription(new DecisionsNativeType(typeof (string)), ContextProviderIdDataName));
                }

                return result.ToArray();
            }
        }

        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            // Adds no runtime checks of its own.
            return new ValidationIssue[0];
        }

        public override void Read(ReadStream stream)
        {
            // Fields are assigned directly, so the setters' list syncing and change notifications
            // do not run on load.
            base.Read(stream);
            this.requiredOnOutputs = stream.GetValue<String[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<String[]>("OptionalOnOutputs");
            this.type = stream.GetValue<DecisionsType>("Type");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);

            // Keys must match those used in Read.
            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
            stream.Add("Type", this.type);
        }

    }
}
