using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
	/// <summary>An object editor offered for an edited object: its name, kind and the class that implements it.</summary>
	[DataContract]
	public class EditorInformation
	{
		[DataMember] public string Name { get; set; }
		[DataMember] public ObjectEditorType EditorType { get; set; }
		[DataMember] public string EditorClassName { get; set; }
	}
}
