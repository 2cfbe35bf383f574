using System.Runtime.Serialization;
using TorveNor.Design.Report;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Report.Service.Comunication
{
	/// <summary>One row of a report's result: its values by column ID, the stored entity it shows as the entity its actions act on.</summary>
	[DataContract]
	public class ReportRow
	{
		[DataMember]
		public DataPair[] Data { get; set; }

		[DataMember]
		public EntityReportAction[] EntityActions { get; set; }

		[DataMember]
		public string PreviewText { get; set; }

		/// <summary>The cells' colors: one pair per colored column, its value a ReportColors.</summary>
		[DataMember]
		public DataPair[] CellColors { get; set; } = new DataPair[0];

		[DataMember]
		public ReportColors RowColors { get; set; }
	}
}
