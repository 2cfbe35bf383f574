using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
	/// <summary>How a report's result is laid out: its columns, the fields it groups and sorts by.</summary>
	[DataContract]
	public class ReportViewConfiguration
	{
		[DataMember] public ReportColumnInfo[] Columns { get; set; }
		[DataMember] public string[] Groups { get; set; }
		[DataMember] public string[] Sorts { get; set; }
	}
}
