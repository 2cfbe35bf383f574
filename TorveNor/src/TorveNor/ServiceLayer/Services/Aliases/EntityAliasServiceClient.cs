namespace TorveNor.ServiceLayer.Services.Aliases
{
    /// <summary>The client of the EntityAliasService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class EntityAliasServiceClient
    {
    }
}
