/*
 * Process-wide registry that maps a contract type to its service object, plus one service loader.
 */
using System;
using System.Collections.Generic;

namespace TorveNor.ServiceLayer
{
    /// <summary>The service objects of this AppDomain, by contract.</summary>
    public static class ServicesHolder
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void RegisterService(Type contract, object service)
        {
            // Registering the same contract again replaces the earlier object.
            lock (services) services[contract] = service;
        }

        public static IServiceLoader Loader { get; private set; }

        public static void RegisterLoader(IServiceLoader loader)
        {
            Loader = loader;
        }

        public static void Clear()
        {
            lock (services) services.Clear();
        }

        public static T GetService<T>()
        {
            lock (services)
            {
                object service;
                // Lookup is keyed by the exact typeof(T): an unregistered contract gives
                // default(T), which is null for interfaces, and a stored object not assignable to
                // T throws InvalidCastException.
                return services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
            }
        }
    }
}
