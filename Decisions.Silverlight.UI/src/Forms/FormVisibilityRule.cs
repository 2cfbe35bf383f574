/*
 * Stored settings for a form visibility rule: the rule to run, the controls to watch and to
 * affect, the behavior, and the rule's inputs. Every setter raises PropertyChanged, and the class
 * listens to its own event. When RuleId changes outside a read, it fetches the rule's registration
 * from the configuration storage service and rebuilds RuleInputs from the inputs the rule
 * declares. BeforeRead and ReadComplete bracket loading of saved data, so that restoring a saved
 * RuleId does not trigger the fetch and replace the saved inputs. The fetch runs off the UI
 * thread, and the result is assigned on the UI thread.
 */
using System.ComponentModel;
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.SL;
using TorveNor.Utilities.validation.Rules;
using Welnotec.Editors.Attributes;
using Decisions.Silverlight.UI;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ConfigurationStorage.Registration;
using TorveNor.ServiceLayer;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.Context;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Providers;

namespace Decisions.Silverlight.UI.Forms
{
    [CategoryClassification(10, "Behavior")]
    [CategoryClassification(20, "Rule Data")]
    [Writable]
    public sealed class FormVisibilityRule : IReadComplete, IBeforeRead, INotifyPropertyChanged
    {
        private string ruleName;
        private string ruleId;
        private string[] controlsToWatch;
        private string[] applyToControls;
        private FormCustomRuleInput[] ruleInputs;

        private FormVisibilityRuleType behavior = FormVisibilityRuleType.HideShow;

        /// <summary>
        /// True only between BeforeRead and ReadComplete; while set, RuleId changes do not refresh
        /// the inputs.
        /// </summary>
        private bool isReading = false;

        public FormVisibilityRule()
        {
            // Listening to its own event means any assignment of RuleId, from the property grid or
            // from code, reaches UpdateInputData.
            this.PropertyChanged += OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.isReading && e.PropertyName == "RuleId")
            {
                UpdateInputData(this.RuleId);
            }
        }

        private void UpdateInputData(string ruleId)
        {
            // if we're on the UI thread, then do this asynchronously.
            if (SilverDispatcher.IsOnUIThread)
            {
                // This re-enters the method on a worker thread, where IsOnUIThread is false, so
                // the service call below runs off the UI thread.
                SilverDispatcher.StartSafeThread<string>(this.UpdateInputData, ruleId);
                return;
            }

            var service = new TorveNor.ServiceLayer.Services.ConfigurationStorage.ConfigurationStorageServiceClient();
            // An unknown id giving a null registration, or a rule with no inputs, produces an
            // empty RuleInputs array.
            var registration = service.GetByID(SilverServices.Context, ruleId);

            DataDescription[] data = null;
            if (registration != null)
            {
                data = registration.InputData;
            }

            // The current inputs are captured before the merge so saved settings can be matched by
            // name.
            var oldInputs = this.RuleInputs ?? new FormCustomRuleInput[0];
            // Inputs keep their saved settings when an input of the same name still exists; new
            // names get a fresh entry and names the rule no longer has are dropped. E.g. old {a,
            // b}, rule inputs {b, c} gives {old b, new c}. They are set on the UI thread, where
            // their change notice is bound.
            SilverDispatcher.Send(() => this.RuleInputs = (data ?? new DataDescription[0])
                .Select(dd => oldInputs.FirstOrDefault(oi => oi.InputName == dd.Name) ?? new FormCustomRuleInput()
                {
                    InputDescription = dd,
                }).ToArray());
        }


        public void BeforeRead()
        {
            this.isReading = true;
        }

        public void ReadComplete()
        {
            this.isReading = false;
        }

        [WritableValue()]
        [EmptyStringRule()]
        [PropertyClassification(10, "Rule Name", "Rule Data")]
        public string RuleName
        {
            get { return this.ruleName; }
            set
            {
                if (this.ruleName == value) return;
                this.ruleName = value;
                this.OnPropertyChanged("RuleName");
            }
        }

        [WritableValue()]
        [PropertyClassification(20, "Rule", "Rule Data")]
        [EmptyStringRule()]
        [ElementRegistrationPickerEditor(ElementType.Rule)]
        public string RuleId
        {
            get
            {
                return this.ruleId;
            }
            set
            {
                // Assigning the same id again returns here, so no change is raised and no refetch
                // happens.
                if (this.ruleId == value) return;
                this.ruleId = value;
                this.OnPropertyChanged("RuleId");
            }
        }

        [WritableValue()]
        [PropertyClassification(20, "Controls to Watch", "Behavior")]
        [FormRuleControlsChecklistEditorAttribute()]
        public string[] ControlsToWatch
        {
            get { return this.controlsToWatch; }
            set
            {
                // The array setters raise a change on every assignment, even of the same array.
                this.controlsToWatch = value;
                this.OnPropertyChanged("ControlsToWatch");
            }
        }

        [WritableValue()]
        [PropertyClassification(30, "Apply to Controls", "Behavior")]
        [FormRuleControlsChecklistEditorAttribute(ShowOnlyDataProviders = false)]
        public string[] ApplyToControls
        {
            get { return this.applyToControls; }
            set
            {
                this.applyToControls = value;
                this.OnPropertyChanged("ApplyToControls");                
            }
        }

        [WritableValue()]
        [PropertyClassification(30, "Rule Inputs", "Rule Data")]
        [ArrayTypeEditorAttribute(true, true, false, true)]
        public FormCustomRuleInput[] RuleInputs
        {
            get
            {
                return this.ruleInputs;
            }
            set
            {
                this.ruleInputs = value;
                this.OnPropertyChanged("RuleInputs");
            }
        }

        [WritableValue()]
        [PropertyClassification(10, "Behavior", "Behavior")]
        public FormVisibilityRuleType Behavior
        {
            get { return behavior; }
            // Behavior also raises a change on every assignment, without an equality check.
            set { behavior = value; OnPropertyChanged("Behavior"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call does not cause a null call.
            var handler = this.PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
