/*
 * Supplies an approval chain as a form component's value by keeping it in a dynamic object context
 * whose id is stored in ValueObject. SetValue registers the chain under that id, and GetValue
 * later reads it back from the same registry. So GetValue relies on an earlier SetValue having put
 * an id in ValueObject.
 */
using System.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Approvals;

namespace Welnotec.Components
{
    public sealed class ApprovalChainEditor : DataContentBase<object, ApprovalChain>
    {
        public ApprovalChain ApprovalChain = new ApprovalChain();

        /// <summary>
        /// Overridden only to put different designer attributes on the base property; both
        /// accessors pass straight through to DataContentBase.
        /// </summary>
        [PropertyClassification(2, "Default Value", new string[]{"Approval Data"})]
        [WritableValue]
        [PropertyHiddenByValueComparable("StaticInput", false, ComparisonType.Equals)]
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

        protected override ApprovalChain GetValue()
        {
            // The chain is fetched again on every call, so edits made through the registered
            // context are seen here. The returned copy keeps only levels that have at least one
            // approver. For example, levels with 2, 0 and null approvers give a chain with just
            // the first level.
            ApprovalChain = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.GetRegisteredObject((string)ValueObject) as ApprovalChain;
            return new ApprovalChain
            {
                Levels = ApprovalChain.Levels.Where(t => t.Approvers != null && t.Approvers.Length > 0).ToArray(),
                ApprovalData = ApprovalChain.ApprovalData
            };

        }

        protected override void SetValue(ApprovalChain value)
        {
            // A null value is replaced by an empty chain, so the registry and
            // ConsumeDataReturnValue never receive null from this method.
            ApprovalChain = value ?? new ApprovalChain();

            // First time
            if ((string)ValueObject == null)
                ValueObject = ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.RegisterDynamicObjectContext(ApprovalChain, string.Empty);
            else
                ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.UnRegisterDynamicObjectContext(((string)ValueObject).Replace("DynamicContextID_", string.Empty));

            // The "DynamicContextID_" prefix is stripped from the stored id before registering,
            // the same form used when unregistering the previous chain above.
            ZalvoVia.Mvc.Host.Models.PropertyGrid.DynamicObjectContextProvider.RegisterDynamicObjectContext(ApprovalChain, ((string)ValueObject).Replace("DynamicContextID_", string.Empty));

            ConsumeDataReturnValue = ApprovalChain;
        }
    }
}
