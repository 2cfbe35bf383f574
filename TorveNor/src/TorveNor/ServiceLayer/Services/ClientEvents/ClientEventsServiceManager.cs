/*
 * Lazily keeps one ClientEventsService per instance name: the first request for a name creates it,
 * and later requests get that same object.
 */
using System.Collections.Generic;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// One client events service per instance.
    /// </summary>
    public static class ClientEventsServiceManager
    {
        private static readonly Dictionary<string, ClientEventsService> services = new Dictionary<string, ClientEventsService>();

        public static ClientEventsService GetService(string instanceName)
        {
            // Locking the whole check-and-add means two first calls for the same name still share
            // one object.
            lock (services)
            {
                // A null instanceName throws ArgumentNullException from the Dictionary.
                if (!services.TryGetValue(instanceName, out ClientEventsService service))
                    services[instanceName] = service = new ClientEventsService();
                return service;
            }
        }
    }
}
