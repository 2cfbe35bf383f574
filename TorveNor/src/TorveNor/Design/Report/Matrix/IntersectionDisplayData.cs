using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
	/// <summary>One item listed inside a matrix cell (instead of a single computed value).</summary>
	[DataContract]
	public class IntersectionDisplayData
	{
		[DataMember] public string Id { get; set; }
		[DataMember] public string Text { get; set; }
	}
}
