/*
 * Configures a timeline element from a list of step names and the name of the current step. Both
 * values are stored as given.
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

namespace Welnotec.Components
{
    public class SilverTimeline : ContentBase<object>
    {
        [WritableValue]
        [PropertyClassification(0, "Steps", new string[] { "Data" })]
        public string[] Steps
        {
            get
            {
                return this.steps;
            }
            set
            {
                this.steps = value;
                this.OnPropertyChanged("Steps");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Current step", new string[] { "Data" })]
        public string CurrentStep { 
            get
            {
                return this.currentStep;
            }
            // CurrentStep is not checked against Steps, so it may name a step missing from the
            // list, or be set while Steps is null. Both setters notify even when the value is
            // unchanged.
            set
            {
                this.currentStep = value;
                this.OnPropertyChanged("CurrentStep");
            }
        }

        #region Fields
        private string[] steps;
        private string currentStep;
        #endregion
    }
}
