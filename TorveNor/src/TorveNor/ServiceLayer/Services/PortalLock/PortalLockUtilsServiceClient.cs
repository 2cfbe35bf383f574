namespace TorveNor.ServiceLayer.Services.PortalLock
{
    /// <summary>The client of the PortalLockUtilsService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class PortalLockUtilsServiceClient
    {
    }
}
