namespace RenroNix.Instances
{
    using System.ServiceModel;
    using ZenreLia.SocketManagement;
    using System.ServiceModel.Description;
    using ZenreLia.Utilities;
    using System.ServiceModel.Channels;
    using TorveNor.ServiceLayer.IDE.ResourceModels;
    using TorveNor.ServiceLayer.IDE.ResourceModels.Data;
    using ZenreLia.ServiceAccessors;
    using TorveNor.ServiceLayer.Services.ClientEvents;

    public static class ServerSocketHost
    {
        public static void Startup()
        {
            ServiceHost host = new ServiceHost(new ServerSocketManagerService());
            BasicHttpBinding binding = new BasicHttpBinding();
            host.AddServiceEndpoint(
                typeof(IServerSocketManagerService),
                binding,
                "http://localhost/decisions/socketmanager");

            host.Open();
        }

    }
}
