namespace TorveNor.ServiceLayer.Services.Comment
{
    /// <summary>The client of the CommentService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class CommentServiceClient
    {
    }
}
