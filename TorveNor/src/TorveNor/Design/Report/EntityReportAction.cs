using System.Runtime.Serialization;

namespace TorveNor.Design.Report
{
	/// <summary>The entity a report row acts on.</summary>
	[DataContract]
	public class EntityReportAction
	{
		[DataMember]
		public string EntityID { get; set; }

		[DataMember]
		public string EntityTypeName { get; set; }
	}
}
