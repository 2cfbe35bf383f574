using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A service registered with the server, keyed by its contract's name.</summary>
    [ORMEntity("service_registration")]
    public class ServiceRegistration : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string ServiceInterfaceName { get; set; }

        [ORMField]
        public string ServiceImplementationName { get; set; }

        /// <summary>The name it is hosted under (the last part of its URLs).</summary>
        [ORMField]
        public string ServiceName { get; set; }
    }
}
