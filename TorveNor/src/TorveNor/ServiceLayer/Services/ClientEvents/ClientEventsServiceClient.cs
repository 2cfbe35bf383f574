namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>The client of the ClientEventsService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ClientEventsServiceClient
    {
    }
}
