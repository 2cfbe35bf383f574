namespace TorveNor.Design.Flow.Service
{
    /// <summary>The client of the RuleEditService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class RuleEditServiceClient
    {
    }
}
