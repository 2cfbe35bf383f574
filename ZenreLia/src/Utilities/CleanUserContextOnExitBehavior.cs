using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using TorveNor.ServiceLayer.Utilities;

namespace ZenreLia.Utilities
{
    /// <summary>
    /// Clears the user context a service operation registered on its thread when the operation ends,
    /// so the next call on that thread does not run as the previous caller.
    /// </summary>
    public class CleanUserContextOnExitBehavior : IServiceBehavior, ICallContextInitializer
    {
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase channelDispatcher in serviceHostBase.ChannelDispatchers)
                foreach (EndpointDispatcher endpoint in ((ChannelDispatcher)channelDispatcher).Endpoints)
                    foreach (DispatchOperation operation in endpoint.DispatchRuntime.Operations)
                        operation.CallContextInitializers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }

        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            return null;
        }

        public void AfterInvoke(object correlationState)
        {
            UserContextHolder.UnRegister();
        }
    }
}
