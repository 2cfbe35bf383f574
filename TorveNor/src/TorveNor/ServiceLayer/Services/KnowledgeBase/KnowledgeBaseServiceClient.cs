namespace TorveNor.ServiceLayer.Services.KnowledgeBase
{
    /// <summary>The client of the KnowledgeBaseService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class KnowledgeBaseServiceClient
    {
    }
}
