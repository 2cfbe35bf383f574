namespace TorveNor.ServiceLayer.Services.PopularEntities
{
    /// <summary>The client of the PopularEntitiesService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class PopularEntitiesServiceClient
    {
    }
}
