using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
    /// <summary>A member of the edited object, with the editor that edits it.</summary>
    [DataContract]
    public class ContextPropertyNode : ContextNode
    {
        /// <summary>The member's type (full name).</summary>
        [DataMember]
        public string PropertyTypeName { get; set; }
        /// <summary>The editor's name: a [PropertyEditor]'s type name, else the name of the member's editor attribute without "EditorAttribute"; null for the default editor of the type.</summary>
        [DataMember]
        public string EditorTypeName { get; set; }
        [DataMember]
        public bool IsReadOnly { get; set; }
        [DataMember]
        public bool IsRequired { get; set; }
    }
}
