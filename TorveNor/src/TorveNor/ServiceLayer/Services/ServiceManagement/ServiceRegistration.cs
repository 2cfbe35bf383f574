using System;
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

        /// <summary>When the service was registered: the services are hosted in that order.</summary>
        [ORMField]
        public DateTime CreatedOnDate { get; set; }

        public override void BeforeSave()
        {
            if (CreatedOnDate == default(DateTime)) CreatedOnDate = DateTime.Now;
        }
    }
}
