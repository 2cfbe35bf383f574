namespace TorveNor.ServiceLayer.Services.Chat
{
    /// <summary>The client of the ChatService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ChatServiceClient
    {
    }
}
