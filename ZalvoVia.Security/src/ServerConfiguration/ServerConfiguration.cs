/*
 * Defines a serializable bag of server settings, a one-operation WCF contract that returns it, and
 * a static client that fetches it over NetTcpBinding with security turned off.
 * GetServerConfiguration hands back a process-wide cached copy unless told to ignore the cache. On
 * a miss it takes a lock, opens a channel to the URL from Settings, calls GetConfiguration, then
 * closes the channel or aborts it if faulted. Connection failures and a null reply either raise an
 * Exception or leave the result null, depending on throwIfError. The cached configuration and the
 * channel factory are static and shared by every caller.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using TorveNor.ServiceLayer;

namespace ZalvoVia.Security.ServerConfiguration
{
    /// <summary>
    /// The namespace is part of the data contract's identity, so it must match the one the server's
    /// serializer uses for this type, or the reply will not map onto this class.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TorveNor.ServiceLayer.Services.ServerManagement")]

    public class ServerConfiguration
    {
        private bool isMultiInstances;
        private bool canRegisterUser;
        private int httpEndpointPort;
        private int httpsEndpointPort;
        private bool showRememberMe;
        private string title;
        private bool autoSignIn;
        private bool useClientFastCall;
        private bool useGPUAcceleration;
        private string contactUsURL;
        private string helpURL;
        private string newsFeed;

        private bool showUnhandledExceptionDialog;
        private string serverName;

        private double clientStorageQuota;
        private string defaultAdministratorEmailAddress;
        private bool isUsingDefaultCredentials;
        private string virtualDirectory;

        private string productTitle;
        private bool enableGuestAccount;
        private bool hideForgotPassword;

        /// <summary>
        /// Stays null when the reply carries no value for it, so readers should not assume an
        /// array.
        /// </summary>
        private string[] instanceNames;
        private string defaultInstanceName;

        /// <summary>
        /// Each property marked DataMember travels on the wire under its property name, so renaming
        /// a property breaks the match with the server's data.
        /// </summary>
        [DataMember]
        public bool IsMultiInstances
        {
            get => isMultiInstances;
            set => isMultiInstances = value;
        }

        [DataMember]
        public bool CanRegisterUser
        {
            get => canRegisterUser;
            set => canRegisterUser = value;
        }

        [DataMember]
        public int HttpEndpointPort
        {
            get => httpEndpointPort;
            set => httpEndpointPort = value;
        }

        [DataMember]
        public int HttpsEndpointPort
        {
            get => httpsEndpointPort;
            set => httpsEndpointPort = value;
        }

        [DataMember]
        public bool ShowRememberMe
        {
            get => showRememberMe;
            set => showRememberMe = value;
        }

        [DataMember]
        public string Title
        {
            get => title;
            set => title = value;
        }

        [DataMember]
        public bool AutoSignIn
        {
            get => autoSignIn;
            set => autoSignIn = value;
        }

        [DataMember]
        public bool UseClientFastCall
        {
            get => useClientFastCall;
            set => useClientFastCall = value;
        }

        [DataMember]
        public bool UseGPUAcceleration
        {
            get => useGPUAcceleration;
            set => useGPUAcceleration = value;
        }

        [DataMember]
        public string ContactUsURL
        {
            get => contactUsURL;
            set => contactUsURL = value;
        }

        [DataMember]
        public string HelpURL
        {
            get => helpURL;
            set => helpURL = value;
        }

        [DataMember]
        public string NewsFeed
        {
            get => newsFeed;
            set => newsFeed = value;
        }

        [DataMember]
        public bool ShowUnhandledExceptionDialog
        {
            get => showUnhandledExceptionDialog;
            set => showUnhandledExceptionDialog = value;
        }

        [DataMember]
        public string ServerName
        {
            get => serverName;
            set => serverName = value;
        }

        [DataMember]
        public double ClientStorageQuota
        {
            get => clientStorageQuota;
            set => clientStorageQuota = value;
        }

        [DataMember]
        public string DefaultAdministratorEmailAddress
        {
            get => defaultAdministratorEmailAddress;
            set => defaultAdministratorEmailAddress = value;
        }

        [DataMember]
        public bool IsUsingDefaultCredentials
        {
            get => isUsingDefaultCredentials;
            set => isUsingDefaultCredentials = value;
        }

        [DataMember]
        public string VirtualDirectory
        {
            get => virtualDirectory;
            set => virtualDirectory = value;
        }

        [DataMember]
        public string ProductTitle
        {
            get => productTitle;
            set => productTitle = value;
        }

        [DataMember]
        public bool EnableGuestAccount
        {
            get => enableGuestAccount;
            set => enableGuestAccount = value;
        }

        [DataMember]
        public bool HideForgotPassword
        {
            get => hideForgotPassword;
            set => hideForgotPassword = value;
        }

        [DataMember]
        public string[] InstanceNames
        {    
            get => instanceNames;
            set => instanceNames = value;
        }

        [DataMember]
        public string DefaultInstanceName
        {
            get => defaultInstanceName;
            set => defaultInstanceName = value;
        }
    }

    /// <summary>
    /// The WCF contract for the local configuration service; the name and operation must match what
    /// the server exposes (TCP on the loopback).
    /// </summary>
    [ServiceContract]
    internal interface IServerConfigurationService
    {
        [OperationContract]
        ServerConfiguration GetConfiguration();
    }

    public class ServerConfigurationClient
    {
        /// <summary>
        /// Created lazily by GetFactory, whose only caller runs inside serverConfigLock, and then
        /// reused for every channel.
        /// </summary>
        private static IChannelFactory<IServerConfigurationService> factory;
        /// <summary>
        /// A null value means nothing has been fetched yet, or the last fetch failed with
        /// throwIfError false.
        /// </summary>
        private static ServerConfiguration serverConfig;
        /// <summary>
        /// Serializes fetches so that threads missing the cache at the same time cause one call;
        /// the others then find the filled cache.
        /// </summary>
        static object serverConfigLock = new object();

        /// <summary>
        /// Uses the cache and throws on any failure.
        /// </summary>
        public static ServerConfiguration GetServerConfiguration()
        {
            return GetServerConfiguration(false);
        }

        /// <summary>
        /// The cached value is read without the lock as a fast path; only a miss or ignoreCache
        /// pays for the lock and the network call.
        /// </summary>
        public static ServerConfiguration GetServerConfiguration(bool ignoreCache, bool throwIfError = true)
        {
            if (!ignoreCache && serverConfig != null)
                return serverConfig;

            lock (serverConfigLock)
            {
                // Clearing first means a failed refresh with throwIfError false returns null
                // rather than the stale copy.
                if (ignoreCache)
                    serverConfig = null;

                // Checked again inside the lock because another thread may have filled the cache
                // while this one waited.
                if (serverConfig == null)
                {
                    // Declared outside the try so the finally block can close or abort it.
                    IServerConfigurationService proxy = null;

                    try
                    {
                        // Mono's TCP channel connects here, so a refused connection surfaces as a
                        // SocketException from CreateChannel rather than EndpointNotFoundException.
                        proxy = GetFactory().CreateChannel(new EndpointAddress(Settings.GetSettings().GetServerConfigurationUrl()));
                        // Only this assignment fills the cache; an exception here leaves
                        // serverConfig unchanged.
                        serverConfig = proxy.GetConfiguration();
                    }
                    catch (Exception ex) when (ex is EndpointNotFoundException || ex is System.Net.Sockets.SocketException)
                    {
                        // Only connection-refused failures are caught; other communication errors
                        // or timeouts propagate whatever throwIfError says. With throwIfError
                        // false the cache stays null and null is returned.
                        if (throwIfError)
                        {
                            throw new Exception("local decisions server is down", ex);
                        }
                    }
                    finally
                    {
                        // A faulted WCF channel cannot be closed gracefully, so it is aborted
                        // instead; errors from Abort are swallowed so cleanup never hides the
                        // outcome of the call.
                        if (proxy != null && ((ICommunicationObject)proxy).State == CommunicationState.Faulted)
                        {
                            try
                            {
                                ((ICommunicationObject)proxy).Abort();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (proxy != null)
                        {
                            // A graceful close waits at most five seconds; its errors are ignored
                            // for the same reason.
                            try
                            {
                                ((ICommunicationObject)proxy).Close(TimeSpan.FromSeconds(5.0));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // When throwIfError is true, a connection failure has already thrown, so this
                    // catches a server that answered with null.
                    if (serverConfig == null && throwIfError)
                        throw new Exception("GetConfiguration api returned null");
                }
            }

            // The result can be null only when throwIfError is false.
            return serverConfig;
        }

        /// <summary>
        /// The binding must match the server's endpoint: NetTcpBinding with no transport or message
        /// security.
        /// </summary>
        static IChannelFactory<IServerConfigurationService> GetFactory()
        {
            if (factory == null)
                factory = new ChannelFactory<IServerConfigurationService>(new NetTcpBinding(SecurityMode.None));
            return factory;
        }
    }
}
