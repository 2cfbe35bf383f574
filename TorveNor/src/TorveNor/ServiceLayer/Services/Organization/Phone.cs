using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>A stored phone number of an account.</summary>
	[DataContract]
	public class Phone
	{
		[DataMember] public string PhoneId { get; set; }
	}
}
