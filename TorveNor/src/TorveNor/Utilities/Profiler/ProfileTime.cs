using System;
using System.Runtime.Serialization;

namespace TorveNor.Utilities.Profiler
{
    /// <summary>One run of a profiled piece of work: when it ended and how long it took.</summary>
    [DataContract]
    public class ProfileTime
    {
        [DataMember] public DateTime When { get; set; }
        [DataMember] public double Milliseconds { get; set; }
    }
}
