namespace TorveNor.Design.Report.Service
{
    /// <summary>The client of the ReportViewService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ReportViewServiceClient
    {
    }
}
