using System.Runtime.Serialization;
using TorveNor.Design.Report.SubcalcFields;

namespace TorveNor.Design.Report.Service.Comunication
{
	/// <summary>A report as it is being viewed: its layout and its sub-totals.</summary>
	[DataContract]
	public class ReportViewContext
	{
		[DataMember] public ReportViewConfiguration Configuration { get; set; }
		[DataMember] public SubCalcFieldDefinition[] SubTotals { get; set; }
	}
}
