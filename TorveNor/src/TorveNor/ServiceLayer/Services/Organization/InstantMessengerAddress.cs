using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>A stored instant-messenger address of an account.</summary>
	[DataContract]
	public class InstantMessengerAddress
	{
		[DataMember] public string InstantMessengerId { get; set; }
	}
}
