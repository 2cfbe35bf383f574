using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>A member holding a list (an array); its items are edited through their own contexts.</summary>
    [DataContract]
    public class ContextListPropertyNode : ContextPropertyNode
    {
        /// <summary>The items' type (full name).</summary>
        [DataMember]
        public string ItemTypeName { get; set; }
    }
}
