namespace TorveNor.ServiceLayer.Services.FileReference
{
    /// <summary>The client of the FileReferenceService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class FileReferenceServiceClient
    {
    }
}
