using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>A step of a flow that is reached from outside (an external form step).</summary>
    [DataContract]
    public class StepInfo
    {
        [DataMember] public string StepId { get; set; }
        [DataMember] public string StepName { get; set; }
    }
}
