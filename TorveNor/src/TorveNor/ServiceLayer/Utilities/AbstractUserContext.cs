using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Utilities
{
	/// <summary>The caller's context sent with each service call.</summary>
	[DataContract]
	public abstract class AbstractUserContext
	{
		/// <summary>The client's session with the event service.</summary>
		[DataMember]
		public string ClientEventSessionId { get; set; }
	}
}
