namespace TorveNor.Design.Report.Service.Comunication
{
	/// <summary>A report's result as a data view.</summary>
	public class ViewReportResultData
	{
	}
}
