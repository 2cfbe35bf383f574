using System.Runtime.Serialization;

namespace TorveNor.Utilities.Profiler
{
    /// <summary>A profiled piece of work (child of ParentId's), with the times it ran.</summary>
    [DataContract]
    public class ProfileResult
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string ParentId { get; set; }
        [DataMember] public string ProfileName { get; set; }
        [DataMember] public ProfilerType Type { get; set; }
        [DataMember] public ProfileTime[] Times { get; set; } = new ProfileTime[0];
    }
}
