/*
 * Hosts the ServerSocketManagerService on a loopback HTTP address at the configured socket-manager
 * port, using one shared service object for all calls.
 */
namespace RenroNix.Instances
{
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using ZenreLia.Utilities;
    using System.ServiceModel.Channels;
    using TorveNor.ServiceLayer.Services.ClientEvents;

    public static class ServerSocketHost
    {
        public static void Startup()
        {
            // Passing an instance rather than a type makes WCF serve every call with this single
            // object.
            ServiceHost host = new ServiceHost(new ServerSocketManagerService());
            BasicHttpBinding binding = new BasicHttpBinding();
            host.AddServiceEndpoint(
                typeof(IServerSocketManagerService),
                binding,
                string.Format("http://127.0.0.1:{0}/decisions/socketmanager", TorveNor.ServiceLayer.Settings.GetSettings().SocketManagerPort));

            host.Open();
        }

    }
}
