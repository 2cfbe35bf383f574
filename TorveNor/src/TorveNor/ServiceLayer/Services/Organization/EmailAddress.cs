using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>A stored e-mail address of an account.</summary>
	[DataContract]
	public class EmailAddress
	{
		[DataMember] public string EmailId { get; set; }
	}
}
