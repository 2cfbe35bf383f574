using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>Show this form next, filled with FormData (the form step's inputs).</summary>
    [DataContract]
    public class NextFormInSessionInstruction : BaseFormInSessionInstruction
    {
        [DataMember]
        public DataPair[] FormData { get; set; }
    }
}
