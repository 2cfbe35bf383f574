using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Designers.Flows.Executioner
{
    /// <summary>
    /// Defines a new Silverlight part for a Silverlight page to Inherits or used as is
    /// </summary>
    [Writable]
    public sealed class FlowRunSilverPart : SilverPart
    {
        /// <summary>
        /// Null until a flow is picked; nothing here checks that the id names an existing flow.
        /// </summary>
        private string flowId;

        [PropertyClassification(10, "Flow ID", new[] { "Flow Info" })]
        [WritableValue]
        [FlowRunSilverPartFlowPicker]
        public string FlowId
        {
            get { return flowId; }
            // ChangeProperty stores the value and raises the change notification under the name
            // "FlowId", which must match the property.
            set { ChangeProperty(ref flowId, value, "FlowId"); }
        }
    }
}
