/*
 * Abstract endpoint description that each binding kind implements: a Type tag, a binding factory
 * and a URL builder for a service name, plus limits shared by all kinds. XmlInclude lets
 * XmlSerializer write and read the four subclasses through this base type, and each CreateBinding
 * copies these limits into its binding.
 */
using System;
using System.ServiceModel.Channels;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// Where and over which binding a service is hosted.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(BasicHTTPEndPointDefinition)), System.Xml.Serialization.XmlInclude(typeof(NetTcpEndPointDefinition)),
     System.Xml.Serialization.XmlInclude(typeof(WSHTTPEndPointDefinition)), System.Xml.Serialization.XmlInclude(typeof(NetNamedEndPointDefinition))]
    public abstract class EndPointDefinition
    {
        public abstract BindingType Type { get; }
        public int MaxArrayLength { get; set; } = 16384;
        public long MaxReceivedMessageSize { get; set; } = 65536;
        public TimeSpan ReceiveTimeout { get; set; } = TimeSpan.FromMinutes(10);

        public abstract Binding CreateBinding();
        public abstract string GetUrl(string serviceName);
    }
}
