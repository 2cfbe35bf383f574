namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// Starts and stops the server's user instances.
    /// </summary>
    public interface IInstancesManager
    {
        void StartUserInstance(InstanceParameters parameters);
        void StopUserInstance(InstanceParameters parameters);
        bool IsInstanceRunning(string appDomainName);
    }
}
