/*
 * Specializes the generic data-content component for approval chain data, re-declaring
 * DefaultValue only to change its designer attributes while storage stays in the base.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Approvals;

namespace Welnotec.Components
{
    public sealed class ApprovalChainEditor : DataContentBase<object, ApprovalChain> 
    {
        /// <summary>
        /// Unlike the base property, this one is filed under "Data" and its visibility is tied to
        /// StaticInput compared with false.
        /// </summary>
        [PropertyClassification(2, "Default Value", new[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValueComparable("StaticInput",false,ComparisonType.Equal)]
        public override ApprovalChain DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                base.DefaultValue = value;
            }
        }
    }
}
