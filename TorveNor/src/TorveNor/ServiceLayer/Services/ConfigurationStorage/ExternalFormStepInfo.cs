using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>An external form step of a flow and the address it is reached at.</summary>
    [DataContract]
    public class ExternalFormStepInfo
    {
        [DataMember] public string FlowId { get; set; }
        [DataMember] public string StepId { get; set; }
        [DataMember] public string StepName { get; set; }
        [DataMember] public string Url { get; set; }
    }
}
