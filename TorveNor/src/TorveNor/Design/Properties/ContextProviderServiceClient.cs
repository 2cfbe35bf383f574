namespace TorveNor.Design.Properties
{
    /// <summary>The client of the ContextProviderService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ContextProviderServiceClient
    {
    }
}
