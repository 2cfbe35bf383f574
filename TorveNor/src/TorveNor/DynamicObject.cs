using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor
{
    /// <summary>An object of a type defined at run time: its values by name.</summary>
    [DataContract]
    public class DynamicObject
    {
        [DataMember] public DataPair[] Data { get; set; }
        /// <summary>The run-time defined type the object is of.</summary>
        [DataMember] public TorveNor.Design.Flow.Mapping.DecisionsDefinedType Type { get; set; }
    }
}
