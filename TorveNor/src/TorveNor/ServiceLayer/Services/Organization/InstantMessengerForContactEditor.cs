using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>An instant-messenger address as the contact editor shows and adds it.</summary>
	[DataContract]
	public class InstantMessengerForContactEditor
	{
		[DataMember] public string InstantMessengerId { get; set; }
		[DataMember] public string InstantMessengerUserName { get; set; }
		[DataMember] public InstantMessengerNetwork InstantMessengerType { get; set; }
	}
}
