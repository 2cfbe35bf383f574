using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor
{
    /// <summary>An object of a type defined at run time: its values by name.</summary>
    [DataContract]
    public class DynamicObject
    {
        [DataMember] public DataPair[] Data { get; set; }
    }
}
