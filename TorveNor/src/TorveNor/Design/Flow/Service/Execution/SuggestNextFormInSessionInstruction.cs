using System.Runtime.Serialization;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>A form the user may take up next (e.g. an assignment's form); the portal shows it with its current data.</summary>
    [DataContract]
    public class SuggestNextFormInSessionInstruction : BaseFormInSessionInstruction
    {
    }
}
