/*
 * Data contract a client receives in order to build a binding that matches a server endpoint. The
 * KnownType list lets the four subclasses travel wherever this abstract type is declared.
 */
using System;
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>What a client needs to build the binding of a server endpoint.</summary>
    [DataContract]
    [KnownType(typeof(BasicHttpBindingDefinition)), KnownType(typeof(WSHttpBindingDefinition)), KnownType(typeof(NetNamedBindingDefinition)), KnownType(typeof(NetTcpBindingDefinition))]
    public abstract class BindingDefinition
    {
        [DataMember]
        public int MaxArrayLength { get; set; }
        [DataMember]
        public long MaxReceivedMessageSize { get; set; }
        [DataMember]
        public TimeSpan ReceiveTimeout { get; set; }
    }
}
