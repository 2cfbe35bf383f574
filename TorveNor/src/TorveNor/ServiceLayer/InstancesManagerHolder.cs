namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// Holds the instances manager the server registered at boot.
    /// </summary>
    public static class InstancesManagerHolder
    {
        private static IInstancesManager manager;

        public static void RegisterManager(IInstancesManager instancesManager)
        {
            manager = instancesManager;
        }

        public static IInstancesManager GetManager()
        {
            return manager;
        }
    }
}
