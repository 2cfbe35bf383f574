using System;
using System.ServiceModel;

namespace TorveNor
{
    /// <summary>
    /// Base of the services clients: a client named "XServiceClient" calls the service "XService" of contract
    /// TContract at ServiceClientFactory.BaseUrl + "XService", over ServiceClientFactory.Binding.
    /// </summary>
    public abstract class ServiceClient<TContract>
    {
        protected virtual string ServiceName
        {
            get { return GetType().Name.Substring(0, GetType().Name.Length - "Client".Length); }
        }

        protected void Call(Action<TContract> call)
        {
            Call<object>(service => { call(service); return null; });
        }

        protected TResult Call<TResult>(Func<TContract, TResult> call)
        {
            // One factory per call: Mono's channel closes its factory with it.
            ChannelFactory<TContract> factory = new ChannelFactory<TContract>(ServiceClientFactory.Binding, new EndpointAddress(ServiceClientFactory.BaseUrl + ServiceName));
            TContract channel = factory.CreateChannel();
            try
            {
                TResult result = call(channel);
                ((IClientChannel)channel).Close();
                factory.Close();
                return result;
            }
            catch
            {
                ((IClientChannel)channel).Abort();
                factory.Abort();
                throw;
            }
        }
    }
}
