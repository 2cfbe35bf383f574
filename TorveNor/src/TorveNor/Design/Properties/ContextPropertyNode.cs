using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
	/// <summary>A property of an edited object and the editor that edits it.</summary>
	[DataContract]
	public class ContextPropertyNode : ContextNode
	{
		[DataMember] public string DisplayLabel { get; set; }
		[DataMember] public string EditorClassName { get; set; }
		/// <summary>The property's type (full name).</summary>
		[DataMember] public string PropertyTypeName { get; set; }
		[DataMember] public bool IsReadOnly { get; set; }
		[DataMember] public bool IsRequired { get; set; }
	}
}
