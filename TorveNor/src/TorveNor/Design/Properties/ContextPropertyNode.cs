using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
	/// <summary>A property of an edited object and the editor that edits it.</summary>
	[DataContract]
	public class ContextPropertyNode : ContextNode
	{
		[DataMember] public string DisplayLabel { get; set; }
		[DataMember] public string EditorClassName { get; set; }
	}
}
