/*
 * Holds the design-time settings of a wizard content element. Input comes from a context provider
 * or a typed object, and outcome paths are sorted into required, optional and unused groups. It
 * also keeps the next and previous button names and whether the previous button shows on the first
 * screen. Setting the required or the optional list removes its entries from the other list, and
 * NotUsedOnOutputs is derived from OutcomePaths minus both. Read and Save persist the outcome
 * lists, the type and the two button names.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.IntegrationSystem.HostedWebservice;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Actions;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components;
using Welnotec.Components.Enums;
using Welnotec.Components.Methods;
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Utilities;

namespace Welnotec.Components
{
    public class SilverWizardPropertyGrid : ContentBase<object>
    {
        /// <summary>
        /// Loads the fields directly after the base read, with no change notifications and no
        /// pruning between the required and optional lists.
        /// </summary>
        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);

            // The outcome lists, type and button names round-trip through Save.
            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            this.type = stream.GetValue<DecisionsType>("Type");
            // The next button name is stored inside a SilverWizardNextButton object, and only its
            // NextCaption is kept. A missing object gives a null name.
            SilverWizardNextButton storedNextButton = stream.GetValue<SilverWizardNextButton>("WizardNextButton");
            this.wizardNextButtonName = storedNextButton != null ? storedNextButton.NextCaption : null;
            // The previous button name is stored as a plain string under PreviousButton.
            this.wizardPreviousButtonName = stream.GetValue<string>("PreviousButton");
       }

        /// <summary>
        /// Writes the keys Read looks up. The next button name is wrapped in a new
        /// SilverWizardNextButton on every save, even when the name is null.
        /// PreviousButtonOnFirstScreen and the input and output names are not written by this
        /// method.
        /// </summary>
        public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
        {
            base.Save(stream);

            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
            stream.Add("Type", this.type);
            stream.Add("WizardNextButton", new SilverWizardNextButton { NextCaption = this.wizardNextButtonName });
            stream.Add("PreviousButton", this.wizardPreviousButtonName);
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
            set
            {
                // Notifies even when unchanged, and also raises InputData and OutcomeScenarios so
                // anything bound to them refreshes when the input source changes.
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
        [PropertyClassification(1, "Context ProviderId Data Name", new string[] { "Input Data" })]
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
            // Reads as an empty array when unassigned. The setter still stores null as given.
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
            get
            {
                // FillOutcomePaths runs on every read, so the returned array is whatever
                // outcomePaths holds after that call.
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
            set
            {
                // The early return skips all notifications when AreEqual reports no change. After
                // storing, each required entry is removed from a copy of the optional list.
                // OptionalOnOutputs is reassigned only if the copy shrank, and since the lists
                // then share nothing, the optional setter removes nothing from required and the
                // chain ends. Example: optional A,B with new required B gives optional A.
                if (ArrayUtilities.AreEqual<string>(this.requiredOnOutputs, value))
                    return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");
                List<string> stringList = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string str in this.requiredOnOutputs ?? new string[0])
                {
                    // List.Remove drops only the first match, so one copy is removed for each
                    // matching required entry.
                    if (stringList.Contains(str))
                        stringList.Remove(str);
                }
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
            set
            {
                // Mirrors the required setter: new optional entries are removed from a copy of
                // required, which is written back only if it shrank. UseAdditionalOutputProperties
                // is also raised here. Example: required A,B with new optional A gives required B.
                if (ArrayUtilities.AreEqual<string>(this.optionalOnOutputs, value)) return;
                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");
                List<string> l = new List<string>(this.requiredOnOutputs ?? new string[0]);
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
            get
            {
                // Computed on each read: returns every outcome path in neither list, in
                // OutcomePaths order. Example: paths A,B,C with required A and optional B gives C.
                // A null OutcomePaths yields an empty array.
                string[] usedPaths = ((this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0])).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // The assigned array is not stored. Its paths are removed from copies of both
                // lists, and each list goes back through its setter only if it lost entries.
                // Example: required A, optional B, value B leaves required A and optional empty,
                // so B then reads as unused.
                List<string> l = new List<string>(this.requiredOnOutputs ?? new string[0]);
                List<string> o = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string p in value ?? new string[0])
                {
                    if (l.Contains(p))
                        l.Remove(p);
                    if (o.Contains(p))
                        o.Remove(p);
                }
                // A length change is how a removal is detected. An unchanged list is not
                // reassigned, which avoids a needless setter call and its notifications.
                if ((this.requiredOnOutputs ?? new string[0]).Length != l.Count)
                    this.RequiredOnOutputs = l.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != o.Count)
                    this.OptionalOnOutputs = o.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        #endregion

        #region WizardData
        /// <summary>
        /// Defaults to false and is grouped with the input settings.
        /// </summary>
        [PropertyClassification(3, "Previous Button Visible On First Screen", new string[] { "Input Data" })]
        [WritableValue]
        public bool PreviousButtonOnFirstScreen
        {
            get { return this.previousButtonOnFirstScreen; }
            set
            {
                this.previousButtonOnFirstScreen = value;
                this.OnPropertyChanged("PreviousButtonOnFirstScreen");
            }
        }

        [PropertyHidden]
        public string WizardNextButtonName
        {
            get
            {
                return this.wizardNextButtonName;
            }
            // The two button name setters raise no change notification and are marked hidden.
            // Their values are loaded in Read and written in Save.
            set
            {
                this.wizardNextButtonName = value;
            }
        }

        [PropertyHidden]
        public string WizardPreviousButtonName
        {
            get
            {
                return this.wizardPreviousButtonName;
            }
            set
            {
                this.wizardPreviousButtonName = value;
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
        /// The setters keep these two lists free of shared entries. Read fills them without that
        /// pruning.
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

        private string nextButton;
        private string previousButton;
        /// <summary>
        /// These two fields are what Read fills and Save writes for the button names. A null next
        /// name is saved as a SilverWizardNextButton with a null NextCaption.
        /// </summary>
        private string wizardNextButtonName;
        private string wizardPreviousButtonName;
        private bool previousButtonOnFirstScreen = false;
        #endregion
    }
}
