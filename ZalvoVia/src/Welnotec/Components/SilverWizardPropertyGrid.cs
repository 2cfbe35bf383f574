/*
 * Edits data either as an object passed in under an input name or as an existing editing context
 * given by an id, and passes the result on through the outcomes it is set up for. InputDataFrom
 * picks the mode and drives InputData, ConsumeData, which registers an editor with the
 * context-provider service and stores its id, and the output: ProduceData returns that id in id
 * mode, ProduceAsyncData fetches the edited object in object mode. ConsumeData has to run first,
 * since both produce methods and GetRuntimeValidationIssues read the state it sets. The required
 * and optional outcome lists prune each other and, with OutputDataName, define OutcomeScenarios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities;
using TorveNor.ServiceLayer;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Form;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;

namespace Welnotec.Components
{
    public class SilverWizardPropertyGrid : ContentBase<object>, ISilverFormDataProducer, ISilverFormDataConsumer, IRuntimeValidationProvider
            , ISilverFormAsyncDataProducer
    {
        #region Properties
        // Context fields
        private string[] requiredOnOutputs;
        /// <summary>
        /// Optional outcome names; the two list setters keep them apart from requiredOnOutputs, but
        /// Read assigns both fields directly and so skips that pruning.
        /// </summary>
        private string[] optionalOnOutputs;
        private DecisionsType type;
        private string inputDataName;
        private string outputDataName;
        /// <summary>
        /// Set by ConsumeData from the input data in object mode and used there to request the edit
        /// snapshot.
        /// </summary>
        private object editedObject;
        /// <summary>
        /// Mode switch read by InputData, ConsumeData, ProduceData, ProduceAsyncData and
        /// OutcomeScenarios.
        /// </summary>
        private DataFrom dataFrom;
        private string providerIdDataName;
        private string[] paths;
        private string[] outcomePaths;
        private string nextButton;
        private string previousButton;

        /// <summary>
        /// Captions for the wizard's next and previous buttons, persisted explicitly by Save and
        /// Read under WizardNextButton and PreviousButton.
        /// </summary>
        private string wizardNextButtonName;
        private string wizardPreviousButtonName;
        private bool previousButtonOnFirstScreen;

        #endregion Properties

        #region Constructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SilverWizardPropertyGrid()
        {
        }
        #endregion Constructor

        #region Wizard Methods

        /// <summary>
        /// The next caption comes from a stored SilverWizardNextButton object, as Save writes it.
        /// The previous caption is read as a plain string.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Fields are assigned directly, so no change notifications fire and the
            // required/optional pruning in the setters does not run on load.
            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            type = stream.GetValue<DecisionsType>("Type");
            // If GetValue returns null, the null-conditional access leaves the caption null
            // instead of throwing.
            wizardNextButtonName = stream.GetValue<SilverWizardNextButton>("WizardNextButton")?.NextCaption;
            wizardPreviousButtonName = stream.GetValue<string>("PreviousButton");
        }

        /// <summary>
        /// Writes the outcome lists, the type and the button names. Any other member persists only
        /// if the base Save handles it, for example through the WritableValue attributes.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            // Keys must stay in step with Read, which looks up the same five names with the same
            // types.
            base.Save(stream);
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
            stream.Add("Type", type);
            stream.Add("WizardNextButton", new SilverWizardNextButton { NextCaption = wizardNextButtonName });
            stream.Add("PreviousButton", wizardPreviousButtonName);
        }

        #endregion Wizard Methods

        #region Context Methods

        /// <summary>
        /// From where are we going to get the input data?
        /// </summary>
        [PropertyClassification(0, "Input Data From", new string[] { "Input Data" })]
        [WritableValue]
        public DataFrom InputDataFrom
        {
            get
            {
                return dataFrom;
            }
            set
            {
                // InputData and OutcomeScenarios are both computed from the mode, so listeners are
                // told they changed too.
                dataFrom = value;
                OnPropertyChanged("InputDataFrom");
                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// If the data is coming in as an ID, what property must be given?
        /// </summary>
        [PropertyClassification(1, "Context ProviderId Data Name", new string[] { "Input Data" })]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.ContextProviderId)]
        [WritableValue]
        public string ContextProviderIdDataName
        {
            get
            {
                return providerIdDataName;
            }
            set
            {
                // Only InputData depends on this name; OutcomeScenarios does not use it, so it is
                // not announced.
                providerIdDataName = value;
                OnPropertyChanged("ContextProviderIdDataName");
                OnPropertyChanged("InputData");
            }
        }

        /// <summary>
        /// If we are editing as a data type... what is that data type?
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "Type", new string[] { "Input Data" })]
        [DecisionsTypePickerEditor]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        public DecisionsType Type
        {
            get
            {
                return type;
            }
            set
            {
                // Type sets the object-mode input and output types, so both InputData and
                // OutcomeScenarios are announced.
                type = value;
                OnPropertyChanged("Type");
                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// If we are editing as an object, what is the input name that we want
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "Input Data Name", new string[] { "Input Data" })]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.Object)]
        public string InputDataName
        {
            get
            {
                return inputDataName;
            }
            set
            {
                // Only InputData builds its description from this name, so it is the one derived
                // value announced.
                inputDataName = value;
                OnPropertyChanged("InputDataName");
                OnPropertyChanged("InputData");
            }
        }

        /// <summary>
        /// If the final serialized object should come into the output... then what is the name it should be called?
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Output Data Name", new string[] { "Output Data" })]
        public string OutputDataName
        {
            get
            {
                return outputDataName;
            }
            set
            {
                // The output name appears in every scenario and decides whether any exist, so
                // OutcomeScenarios is announced; InputData does not use it.
                outputDataName = value;
                OnPropertyChanged("OutputDataName");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// Hidden... used for the paths that we need to notify the way forward with
        /// </summary>
        [PropertyHidden]
        public string[] Paths
        {
            get
            {
                // Returns an empty array instead of null when nothing was assigned, so callers can
                // enumerate it directly.
                if(paths == null)
                {
                    return new string[0];
                }
                else
                {
                    return paths;
                }
            }
            set
            {
                paths = value;
                OnPropertyChanged("Paths");
            }
        }

        /// <summary>
        /// Hidden.. used to calculate the full listing of the paths.
        /// </summary>
        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                // FillOutcomePaths runs on every read before the field is returned.
                FillOutcomePaths();
                return outcomePaths;
            }
            // Assignments are discarded; the value comes only from the outcomePaths field.
            set
            {
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Output Data" })]
        public string[] RequiredOnOutputs
        {
            get
            {
                return requiredOnOutputs;
            }
            set
            {
                // Assigning an array equal to the current one is a no-op, with no notifications
                // and no pruning.
                if (ArrayUtilities.AreEqual(requiredOnOutputs, value))
                {
                    return;
                }

                requiredOnOutputs = value;

                OnPropertyChanged("RequiredOnOutputs");

                // Drops from the optional list each name now required, one occurrence per required
                // entry: setting required to [A, B] with optional [B, C] leaves optional [C].
                List<string> newOptional = new List<string>(optionalOnOutputs ?? new string[0]);
                foreach (string x in requiredOnOutputs ?? new string[0])
                {
                    if (newOptional.Contains(x))
                    {
                        newOptional.Remove(x);
                    }
                }

                // The optional list is reassigned only when it lost an entry, and then through its
                // property so its own pruning and notifications run.
                if ((optionalOnOutputs ?? new string[0]).Length != newOptional.Count)
                {
                    OptionalOnOutputs = newOptional.ToArray();
                }

                // NotUsedOnOutputs is derived from both lists, so it is announced after either one
                // changes.
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// What outcome scenarios will this "Might be called on"
        /// </summary>
        [StringList("OutcomePaths")]
        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Output Data" })]
        public string[] OptionalOnOutputs
        {
            get
            {
                return optionalOnOutputs;
            }
            set
            {
                if (ArrayUtilities.AreEqual(optionalOnOutputs, value))
                {
                    return;
                }
                
                optionalOnOutputs = value;
                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");
                // Mirror of the required setter: names now optional leave the required list, so
                // optional [A] with required [A, B] gives required [B].
                List<string> newRequired = new List<string>(requiredOnOutputs ?? new string[0]);
                foreach (var x in optionalOnOutputs ?? new string[0])
                {
                    if (newRequired.Contains(x))
                    {
                        newRequired.Remove(x);
                    }
                }

                // Reassigns the required list through its property only when it shrank, running
                // that setter's pruning and notifications.
                if ((requiredOnOutputs ?? new string[0]).Length != newRequired.Count)
                {
                    RequiredOnOutputs = newRequired.ToArray();
                }

                OnPropertyChanged("NotUsedOnOutputs");

                OnPropertyChanged("OutcomeScenarios");
            }
        }

        /// <summary>
        /// Computed from the other properties
        /// </summary>
        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Outcome paths found in neither list; with paths [A, B, C], required [A] and
                // optional [C] the result is [B]. Repeated paths are kept.
                string[] usedPaths = (optionalOnOutputs ?? new string[0]).Concat(requiredOnOutputs ?? new string[0]).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Each name passed in is taken out of both lists, one occurrence each: required
                // [A, B] and optional [C] with value [B, C] leave required [A] and optional []. A
                // null value removes nothing but still raises the notifications.
                List<string> tempRequiredList = new List<string>(requiredOnOutputs ?? new string[0]);
                List<string> tempOptinalList = new List<string>(optionalOnOutputs ?? new string[0]);
                foreach (string x in value ?? new string[0])
                {
                    if (tempRequiredList.Contains(x))
                    {
                        tempRequiredList.Remove(x);
                    }
                    if (tempOptinalList.Contains(x))
                    {
                        tempOptinalList.Remove(x);
                    }
                }

                // Each list is reassigned through its property only if it shrank, required before
                // optional, so the cross-pruning in those setters runs on the new contents.
                if ((requiredOnOutputs ?? new string[0]).Length !=
                    tempRequiredList.Count)
                {
                    RequiredOnOutputs = tempRequiredList.ToArray();
                }

                if ((optionalOnOutputs ?? new string[0]).Length !=
                    tempOptinalList.Count)
                {
                    OptionalOnOutputs = tempOptinalList.ToArray();
                }

                OnPropertyChanged("NotUsedOnOutputs");
                
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [WritableValue]
        [PropertyClassification(3, "Previous Button Visible On First Screen", "Input Data")]
        public bool PreviousButtonOnFirstScreen
        {
            get
            {
                return previousButtonOnFirstScreen;
            }
            set
            {
                previousButtonOnFirstScreen = value;
                OnPropertyChanged("PreviousButtonOnFirstScreen");
            }
        }

        [PropertyHidden]
        public string WizardNextButtonName
        {
            get
            {
                return wizardNextButtonName;
            }
            // No change notification is raised; the value reaches storage only through Save.
            set
            {
                wizardNextButtonName = value;
            }
        }

        [PropertyHidden]
        public string WizardPreviousButtonName
        {
            get
            {
                return wizardPreviousButtonName;
            }
            set
            {
                wizardPreviousButtonName = value;
            }
        }

        public void FillOutcomePaths()
        {
        }

        #endregion Context Methods
        
        #region "Form Data Producer"

        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            Dictionary<string, object> resultData = new Dictionary<string, object>();

            // Only id mode outputs here, handing on the editor id from ConsumeData under
            // OutputDataName; object-mode output comes from ProduceAsyncData. The outcome path is
            // not consulted, so every outcome gets the same data.
            if (InputDataFrom == DataFrom.ContextProviderId && !string.IsNullOrEmpty(this.outputDataName))
            {
                resultData.Add(this.outputDataName, this.editorId);
            }
            
            return resultData;
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                // No output name, or object mode without a Type, means no scenarios at all.
                if (string.IsNullOrWhiteSpace(OutputDataName) || (InputDataFrom == DataFrom.Object && Type == null))
                {
                    return new OutcomeScenarioData[0];
                }

                DecisionsType dataType = null;
                if (InputDataFrom == DataFrom.Object)
                {
                    dataType = this.Type;
                }
                else
                {
                    // In id mode the output is the editor id, so it is described as a string.
                    dataType = (DecisionsNativeType)typeof(string);
                }

                List<OutcomeScenarioData> allScenarios = new List<OutcomeScenarioData>();

                // Required outcomes come first, then optional ones not also required; Except also
                // drops repeated optional names, so required [A] with optional [A, B, B] yields A
                // then B. The two kinds differ only in the fourth DataDescription argument being
                // true for optional ones.
                foreach (string requiredOutputScenario in RequiredOnOutputs ?? new string[0])
                {
                    allScenarios.Add(new OutcomeScenarioData(requiredOutputScenario, new DataDescription(dataType, OutputDataName, false, false, false)));
                }

                foreach (string potentialScenario in (OptionalOnOutputs ?? new string[0]).Except(RequiredOnOutputs ?? new string[0]))
                {
                    allScenarios.Add(new OutcomeScenarioData(potentialScenario, new DataDescription(dataType, OutputDataName, false, true, false)));
                }

                return allScenarios.ToArray();
            }

        }
        #endregion "Form Data Producer"

        #region "Form Data Consumer"

        /// <summary>
        /// Holds TypedContent after ConsumeData, so callers receive the same shared instance that
        /// later calls keep changing.
        /// </summary>
        public object ConsumeDataReturnValue
        {
            get;
            set;
        }
        /// <summary>
        /// Set by ConsumeData and read by ProduceData and ProduceAsyncData; ConsumeData never
        /// clears it, so a call that registers nothing leaves the previous id in place.
        /// </summary>
        public string editorId = null;
        /// <summary>
        /// One instance is reused across ConsumeData calls; GetRuntimeValidationIssues reads its
        /// DynamicEditingContextId.
        /// </summary>
        public ContextEditor TypedContent = new ContextEditor();
        public void ConsumeData(IDictionary<string, object> data)
        {
            // Used only when an editor id is available, at which point it becomes ControlData.
            ContextProviderNodeModel providerNodeModel = new ContextProviderNodeModel();
            if (InputDataFrom == DataFrom.Object)
            {
                if (!string.IsNullOrEmpty(InputDataName))
                {
                    string snapshot = null;//From Object
                    // InputDataName has to be a key in data, since a missing key throws under the
                    // IDictionary contract; a null value returns early, leaving editorId,
                    // ControlData and ConsumeDataReturnValue unchanged.
                    editedObject = data[InputDataName];
                    if (editedObject == null)
                        return;

                    FormEditServiceClient service = new FormEditServiceClient();
                    // The object is turned into an edit snapshot first, and the editor id comes
                    // from registering that snapshot, not the raw object.
                    snapshot = service.GetEditObjectContext(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), new DataPair { Name = InputDataName, OutputValue = editedObject });

                    // register as editing context
                    ContextProviderServiceClient contextProviderService =
                        new ContextProviderServiceClient();
                    editorId = contextProviderService.RegisterEditor(
                        ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), snapshot);
                    TypedContent.IsObject = true;
                }

            }
            else
            {
                // Id mode expects a string under ContextProviderIdDataName; the cast throws for
                // any other type, and a missing key throws as well.
                string editingContextGuid = (string)data[ContextProviderIdDataName];
                ContextProviderServiceClient contextProviderService =
                    new ContextProviderServiceClient();

                // add reference internally
                editorId = contextProviderService.RegisterEditor(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), editingContextGuid);

                TypedContent.IsObject = false;
            }

            // Runs with whatever editorId holds, which may come from an earlier call; loads the
            // context tree for it and records the id and the number of top-level children.
            if (!string.IsNullOrEmpty(editorId))
            {
                // build control data
                ContextProviderNode contextProviderNode =
                    ZalvoVia.Mvc.Host.Helpers.ServiceHolder.ContextProviderService.GetSnapshot(
                        ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), editorId);
                providerNodeModel.ContextProviderNode = contextProviderNode;
                providerNodeModel.EditingContextID = editorId;
                ControlData = providerNodeModel;
                TypedContent.DynamicEditingContextId = editorId;
                TypedContent.NodeCount = contextProviderNode.Children.Length;
            }


            // Set on every path except the early return for a null input object.
            ConsumeDataReturnValue = TypedContent;
        }
        #endregion
        #region ISilverConfigurableComponent

        /// <summary>
        /// What is this component requesting as a data flow?
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                List<DataDescription> results = new List<DataDescription>();

                // Object mode asks for Type under InputDataName, id mode for a string under
                // ContextProviderIdDataName; incomplete settings give an empty array rather than a
                // partial description.
                if(InputDataFrom == DataFrom.Object)
                {
                    if (this.Type != null && !string.IsNullOrWhiteSpace(InputDataName))
                        results.Add(new DataDescription(Type, InputDataName));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(ContextProviderIdDataName))
                        results.Add(new DataDescription(new DecisionsNativeType(typeof(string)), ContextProviderIdDataName));
                }

                return results.ToArray();
            }
        }

        /// <summary>
        /// Should return the validation issues that terminate runtime early due to patch state, access rights, etc.
        /// </summary>
        /// <returns></returns>
        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            // Depends on ConsumeData having set TypedContent.DynamicEditingContextId for the
            // current editing context.
            return ZalvoVia.Mvc.Host.Helpers.ServiceHolder.ContextProviderService.GetInvalidReasons(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), TypedContent.DynamicEditingContextId);
        }

        public Dictionary<string, object> ProduceAsyncData(string outcomePath)
        {
            Dictionary<string, object> resultData = new Dictionary<string, object>();

            // Object-mode counterpart of ProduceData: with an editor id, the edited object is
            // fetched from the edit service and output under OutputDataName. The fetch happens
            // before Type and the name are checked, and outcomePath is not used.
            if (InputDataFrom == DataFrom.Object && !string.IsNullOrWhiteSpace(editorId))
            {
                FormEditServiceClient service = new FormEditServiceClient();
                DataPair data = service.GetEditedObject(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), editorId);

                if (Type != null && !string.IsNullOrEmpty(OutputDataName) && data != null)
                {
                    resultData.Add(OutputDataName, data.OutputValue);
                }
            }

            return resultData;
        }
        #endregion ISilverConfigurableComponent

    }
}
