using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Edits a flow id with a picker of the flows a flow-run part can run.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class FlowRunSilverPartFlowPickerAttribute : Attribute
    {
    }
}
