using System;
using System.ServiceModel.Channels;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// Where and over which binding a service is hosted.
    /// </summary>
    [Serializable]
    public abstract class EndPointDefinition
    {
        public abstract Binding CreateBinding();
        public abstract string GetUrl(string serviceName);
    }
}
