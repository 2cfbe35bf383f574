/*
 * Wizard form component with the same input declaration and outcome routing as SilverPropertyGrid,
 * plus next and previous button captions. ProduceData and ProduceAsyncData both return null, so it
 * emits no output map. InputDataFrom chooses whether the single declared input is a typed object
 * or a string context-provider id. The required and optional outcome lists are kept apart by
 * setters that strip each other's entries, and NotUsedOnOutputs is computed as the remainder. Read
 * and Save persist the routing lists, the type and both button captions under matching keys.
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
    public class SilverWizardPropertyGrid : ContentBase<object>, ISilverFormDataProducer, IDataProducer, ISilverFormDataConsumer, IRuntimeValidationProvider, ISilverFormAsyncDataProducer
    {

        #region Routing

        /// <summary>
        /// Both lists start null. The reconciliation code and NotUsedOnOutputs treat null as empty;
        /// the getters return the raw field.
        /// </summary>
        private string[] requiredOnOutputs = null;
        private string[] optionalOnOutputs = null;
        public void FillOutcomePaths()
        {

        }

        
        #endregion

        #region ISilverFormDataProducer Members

        /// <summary>
        /// Returns null, not an empty dictionary, for every outcome path.
        /// </summary>
        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            return null;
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
        /// Recomputed on each get, with at most one entry. Object mode requires a Type and a
        /// non-whitespace InputDataName. Any other mode declares a string input named by
        /// ContextProviderIdDataName, provided that name is not blank.
        /// </summary>
        public DataDescription[] InputData
        {
            get 
            {
                List<DataDescription> data = new List<DataDescription>();

                if ( InputDataFrom == DataFrom.Object )
                {
                    if ( Type != null && !string.IsNullOrWhiteSpace(InputDataName) )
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
        /// Always reports no issues, as an empty array.
        /// </summary>
        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            return new ValidationIssue[0];
        }

        #endregion

        /// <summary>
        /// Like ProduceData, returns null whatever the outcome path.
        /// </summary>
        public Dictionary<string, object> ProduceAsyncData(string outcomePath)
        {
            return null;
        }

        #region Save/Read

        /// <summary>
        /// Calls base first, then writes the fields directly. No notifications fire and no
        /// required/optional reconciliation runs, so the stored lists are restored as saved.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            this.type = stream.GetValue<DecisionsType>("Type");

            // Reads the caption from the stored WizardNextButton object; an absent or null value
            // leaves the caption null.
            SilverWizardNextButton storedNextButton = stream.GetValue<SilverWizardNextButton>("WizardNextButton");
            this.wizardNextButtonName = storedNextButton == null ? null : storedNextButton.NextCaption;
            // The previous button caption is stored as a plain string.
            this.wizardPreviousButtonName = stream.GetValue<string>("PreviousButton");
        }

        /// <summary>
        /// Writes the routing lists, type and button captions. PreviousButtonOnFirstScreen is not
        /// written here.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
            stream.Add("Type", type);
            // The caption is wrapped in a new SilverWizardNextButton on each save, so this key
            // always holds an object. A null caption comes back as null through Read.
            stream.Add("WizardNextButton", new SilverWizardNextButton { NextCaption = wizardNextButtonName });
            stream.Add("PreviousButton", wizardPreviousButtonName);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Also raises InputData and OutcomeScenarios, since InputData branches on this mode.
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
        [PropertyClassification(1, "Context ProviderId Data Name", new[] { "Input Data" })]
        [PropertyHiddenByValue("InputDataFrom", DataFrom.ContextProviderId)]
        
        
        public string ContextProviderIdDataName
        {
            get { return providerIdDataName; }
            set
            {
                // Raises InputData because the context-provider input is named from this value.
                providerIdDataName = value;
                OnPropertyChanged("ContextProviderIdDataName");

                OnPropertyChanged("InputData");
            }
        }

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
                // Raises InputData and OutcomeScenarios, because the object-mode input is
                // described with this type.
                type = value;
                OnPropertyChanged("Type");

                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        private string inputDataName;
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

        private string outputDataName;
        [WritableValue]
        [PropertyClassification(0, "Output Data Name", new[] { "Output Data" })]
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
            // A null backing field is returned as an empty array.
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
            // Calls FillOutcomePaths before returning the outcomePaths field on every read. The
            // setter ignores assigned values.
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
                // This equality check stops the setters from calling each other without end. When
                // the Optional setter writes RequiredOnOutputs back unchanged, this returns at
                // once.
                if ( ArrayUtilities.AreEqual(this.requiredOnOutputs, value) )
                    return;

                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");

                // Example: optional [X,Y] and new required [Y]. Y is removed, giving [X]. The
                // counts 2 vs 1 differ, so OptionalOnOutputs is set to [X]. Its setter finds no X
                // in required [Y], so required stays as it is.
                List<string> optional = new List<string>(this.optionalOnOutputs ?? new string[0]);
                String pathValue;

                foreach ( String tempPathValue in this.requiredOnOutputs ?? new string[0] )
                {
                    pathValue = tempPathValue;
                    if ( optional.Contains(pathValue) )
                        optional.Remove(pathValue);
                }

                // Goes through the property, not the field, so the Optional setter's notifications
                // and its own reconciliation run.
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

                // Mirror of the required setter: each new optional path is removed once from a
                // copy of the required list, and the copy is assigned only if it shrank.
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
                // Paths from OutcomePaths that appear in neither list, in OutcomePaths order.
                // Example: OutcomePaths [P,Q,R] and required [Q] give [P,R].
                string[] usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0]).ToArray();

                return (this.OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Assigning removes the given paths from both lists; it never adds paths. Example:
                // required [P], optional [Q,R] and value [R] give optional [Q], with required
                // unchanged.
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

        [WritableValue]
        [PropertyClassification(3, "Previous Button Visible On First Screen", new[] { "Input Data" })]
        public bool PreviousButtonOnFirstScreen
        {
            get { return previousButtonOnFirstScreen; }
            set
            {
                previousButtonOnFirstScreen = value;
                OnPropertyChanged("PreviousButtonOnFirstScreen");
            }
        }

        private string nextButton;
        private string previousButton;
        private string wizardNextButtonName;
        private string wizardPreviousButtonName;
        private bool previousButtonOnFirstScreen;
        /// <summary>
        /// Plain accessors over the caption fields that Read fills and Save writes; assigning
        /// raises no change notification.
        /// </summary>
        [PropertyHidden]
        public string WizardNextButtonName
        {
            get { return wizardNextButtonName; }
            set { wizardNextButtonName = value; }
        }
        [PropertyHidden]
        public string WizardPreviousButtonName
        {
            get { return wizardPreviousButtonName; }
            set { wizardPreviousButtonName = value; }
        }
        
        #endregion
    }
}
