using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TorveNor.Utilities.Profiler
{
    /// <summary>A recorded profiling session: the processor's usage over time and the timed profiles.</summary>
    [DataContract]
    public class ProfileSession
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public List<ProcessorUsage> Processor { get; set; } = new List<ProcessorUsage>();
        [DataMember] public ProfileResult[] Results { get; set; } = new ProfileResult[0];
    }
}
