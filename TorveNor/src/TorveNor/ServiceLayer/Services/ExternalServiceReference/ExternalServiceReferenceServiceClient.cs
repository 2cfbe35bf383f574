namespace TorveNor.ServiceLayer.Services.ExternalServiceReference
{
    /// <summary>The client of the ExternalServiceReferenceService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ExternalServiceReferenceServiceClient
    {
    }
}
