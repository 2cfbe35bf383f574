using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>A stored address of an account.</summary>
	[DataContract]
	public class Address
	{
		[DataMember] public string AddressId { get; set; }
	}
}
