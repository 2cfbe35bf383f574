/*
 * Sealed settings part that holds the id of a flow, chosen with an element-registration picker
 * attribute given ElementType.Flow.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Controls;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using Welnotec.Editors.Attributes;

namespace Welnotec.Designers.Flows.Executioner
{
    [Writable]
    public sealed class FlowRunSilverPart : SilverPart
    {
        private string flowId;

        [WritableValue]
        [PropertyClassification(10, "Flow ID", new[] { "Flow Info" })]
        [ElementRegistrationPickerEditor(ElementType.Flow)]
        public string FlowId
        {
            get => this.flowId;
            // Hands the backing field by reference, together with the property name, to the base
            // class's ChangeProperty.
            set => this.ChangeProperty(ref this.flowId, value, nameof(this.FlowId));
        }
    }
}
