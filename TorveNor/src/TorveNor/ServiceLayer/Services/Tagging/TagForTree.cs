using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Tagging
{
	/// <summary>A tag category or a tag, as the tag picker's tree shows it, with the entries under it.</summary>
	[DataContract]
	public class TagForTree
	{
		[DataMember] public string Id { get; set; }
		[DataMember] public string Name { get; set; }
		[DataMember] public bool IsTag { get; set; }
		[DataMember] public TagForTree[] Children { get; set; }
	}
}
