using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
	/// <summary>One row or column heading of a matrix report; nested headings point at their parent and list their children.</summary>
	[DataContract(IsReference = true)]
	public class DataDimension
	{
		[DataMember] public string Id { get; set; }
		[DataMember] public string Name { get; set; }
		[DataMember] public DataDimensionType DimensionType { get; set; }
		[DataMember] public DataDimension Parent { get; set; }
		[DataMember] public DataDimension[] Children { get; set; }
	}
}
