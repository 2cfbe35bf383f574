using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A library of services the server hosts.</summary>
    [ORMEntity("service_library")]
    public class ServiceLibrary : AbstractServiceResource
    {
    }
}
