namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The client of the CommonActionService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class CommonActionServiceClient
    {
    }
}
