using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
	/// <summary>The cell where a row and a column heading of a matrix report meet: its value, how many data rows it sums, and any listed items.</summary>
	[DataContract]
	public class IntersectionData
	{
		[DataMember] public string Id { get; set; }
		[DataMember] public DataDimension Row { get; set; }
		[DataMember] public DataDimension Column { get; set; }
		[DataMember] public decimal? ComputedValue { get; set; }
		[DataMember] public long DataRowCount { get; set; }
		[DataMember] public IntersectionDisplayData[] DisplayData { get; set; }
	}
}
