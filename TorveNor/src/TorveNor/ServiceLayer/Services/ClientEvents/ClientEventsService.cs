namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// The pushed events of one instance's client sessions.
    /// </summary>
    public class ClientEventsService
    {
        private readonly Log log = new Log("ClientEvents");

        public void Disconnected(string clientSessionId)
        {
            log.LogDebug(null, "client session {0} disconnected", clientSessionId);
            ClientEventManagerService.Instance.UnRegisterSession(null, clientSessionId);
        }
    }
}
