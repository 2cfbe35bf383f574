/*
 * Registers itself as the error handler on every channel dispatcher of the service host it is
 * added to, and logs each unhandled operation error to the "Server" log.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using TorveNor;

namespace ZenreLia.Utilities
{
    /// <summary>
    /// Logs every error a service operation leaves unhandled.
    /// </summary>
    public class UnHandledErrorCatcherBehavior : IServiceBehavior, IErrorHandler
    {
        private static readonly Log log = new Log("Server");

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Every channel dispatcher is cast to ChannelDispatcher and receives this same
            // instance.
            foreach (ChannelDispatcherBase dispatcher in serviceHostBase.ChannelDispatchers)
                ((ChannelDispatcher)dispatcher).ErrorHandlers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }

        public bool HandleError(Exception error)
        {
            log.LogError(null, error, "Unhandled error in service call");
            // Returning false tells WCF the error is not handled, so its default handling (such as
            // aborting the session) still runs; the handler only logs.
            return false;
        }

        /// <summary>
        /// The fault is left as WCF built it.
        /// </summary>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault) { }
    }
}
