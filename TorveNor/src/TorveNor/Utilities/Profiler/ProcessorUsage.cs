using System;
using System.Runtime.Serialization;

namespace TorveNor.Utilities.Profiler
{
    /// <summary>The processor's usage (percent) at a moment.</summary>
    [DataContract]
    public class ProcessorUsage
    {
        [DataMember] public DateTime When { get; set; }
        [DataMember] public double Value { get; set; }
    }
}
