namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>The client of the ConfigurationStorageService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ConfigurationStorageServiceClient
    {
    }
}
