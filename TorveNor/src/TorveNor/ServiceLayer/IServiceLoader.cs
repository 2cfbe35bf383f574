using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace TorveNor.ServiceLayer
{
    /// <summary>What hosts a service class on endpoints (the server registers its own, RegisterServiceLoader).</summary>
    public interface IServiceLoader
    {
        bool IsHosted(string contractName);
        void Load(string serviceName, string typeName, string contractName, EndPointDefinition[] endPoints, bool replaceExisting);
    }
}
