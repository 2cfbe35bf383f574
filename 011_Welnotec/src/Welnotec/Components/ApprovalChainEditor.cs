/*
 * Data component whose content type is object and whose data value is an ApprovalChain, built on
 * DataContentBase. It re-declares DefaultValue only to attach its own designer attributes, which
 * tie its visibility to StaticInput and file it under Approval Data. Reads and writes go straight
 * to the base.
 */
using Decisions.Globalization;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.ORM;
using TorveNor.ServiceLayer.Actions.User;
using TorveNor.ServiceLayer.Services.Approvals;
using TorveNor.Utilities;
using Welnotec.Events;
using Welnotec.Users;
using System.ComponentModel;

namespace Welnotec.Components
{
    public sealed class ApprovalChainEditor : DataContentBase<object, ApprovalChain>
    {
        [PropertyHiddenByValueComparable("StaticInput", false, ComparisonType.NotEqual)]
        [PropertyClassification(2, "Default Value", "Approval Data")]
        [WritableValue]
        public override ApprovalChain DefaultValue
        {
            get => base.DefaultValue;
            set => base.DefaultValue = value;
        }

        /// <summary>
        /// Returning null means the single-path ProduceData in the base adds no entry for this
        /// component.
        /// </summary>
        protected override ApprovalChain GetValue()
        {
            return null;
        }

        protected override void SetValue(ApprovalChain value)
        {
        }
    }
}
