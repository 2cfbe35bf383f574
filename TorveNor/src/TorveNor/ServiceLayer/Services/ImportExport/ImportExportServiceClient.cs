namespace TorveNor.ServiceLayer.Services.ImportExport
{
    /// <summary>The client of the ImportExportService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ImportExportServiceClient
    {
    }
}
