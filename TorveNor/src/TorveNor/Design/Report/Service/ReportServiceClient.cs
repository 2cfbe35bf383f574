namespace TorveNor.Design.Report.Service
{
    /// <summary>The client of the ReportService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ReportServiceClient
    {
    }
}
