using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions.Common
{
	/// <summary>A plain e-mail: recipients, subject and an HTML and a text body.</summary>
	[DataContract]
	public class SimpleEmail
	{
		[DataMember] public string To { get; set; }
		[DataMember] public string Subject { get; set; }
		[DataMember] public string HtmlBody { get; set; }
		[DataMember] public string TextBody { get; set; }
	}
}
