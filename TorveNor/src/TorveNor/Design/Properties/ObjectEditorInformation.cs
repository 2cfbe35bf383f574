using System.Runtime.Serialization;

namespace TorveNor.Design.Properties
{
	/// <summary>The object editors offered for an edited object.</summary>
	[DataContract]
	public class ObjectEditorInformation
	{
		[DataMember] public EditorInformation[] Editors { get; set; }
	}
}
