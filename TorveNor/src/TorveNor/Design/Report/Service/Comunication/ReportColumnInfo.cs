using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
	/// <summary>A column of a report's result; ObjectContextID names the field the column shows.</summary>
	[DataContract]
	public class ReportColumnInfo
	{
		[DataMember]
		public string ObjectContextID { get; set; }
	}
}
