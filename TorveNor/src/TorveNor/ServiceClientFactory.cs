using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace TorveNor
{
    /// <summary>
    /// Where the services clients call: Setup is given the instance's service fetcher URL
    /// (".../{instance}/API/ServiceFetcher"); the services of the instance lie beside it (BaseUrl + service name),
    /// reached over Binding.
    /// </summary>
    public static class ServiceClientFactory
    {
        private static string fetcherUrl;
        private static BindingType bindingType;

        public static string InstanceName { get; set; }

        public static FactoryMode Mode { get; set; }

        public static string BaseUrl { get; set; }

        public static Binding Binding { get; set; }

        public static bool Initialized { get; private set; }

        public static void Setup(string serviceFetcherUrl, BindingType binding)
        {
            fetcherUrl = serviceFetcherUrl;
            bindingType = binding;
            Initialized = true;
        }

        /// <summary>Points the clients at the services beside the fetcher URL given to Setup.</summary>
        public static void GetInstance()
        {
            if (!Initialized) throw new InvalidOperationException("ServiceClientFactory.Setup was not called");
            BaseUrl = fetcherUrl.Substring(0, fetcherUrl.LastIndexOf('/') + 1);
            if (bindingType != BindingType.NetHTTP) throw new NotSupportedException("binding " + bindingType + " is not available on this machine");
            Binding = new BasicHttpBinding() { MaxReceivedMessageSize = int.MaxValue };
        }

        public static void Reset()
        {
            Initialized = false;
            fetcherUrl = null;
            BaseUrl = null;
            Binding = null;
        }
    }
}
