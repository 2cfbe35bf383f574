using System.Runtime.Serialization;
using Decisions.Silverlight.UI.Utilities;

namespace TorveNor.Design.Report
{
	/// <summary>The colors a report row or cell is drawn in, plain and selected.</summary>
	[DataContract]
	public class ReportColors
	{
		[DataMember] public DesignerColor Background { get; set; }
		[DataMember] public DesignerColor SelectedBackground { get; set; }
		[DataMember] public DesignerColor Foreground { get; set; }
		[DataMember] public DesignerColor SelectedForeground { get; set; }
	}
}
