using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ContextData
{
	/// <summary>A named value passed between the server and its clients (page parameters, view data, events).</summary>
	[DataContract]
	public class DataPair
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public object OutputValue { get; set; }
	}
}
