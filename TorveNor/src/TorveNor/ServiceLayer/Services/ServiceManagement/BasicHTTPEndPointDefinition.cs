using System;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// A service's BasicHttp endpoint. Written for ZenreLia.ServiceInfo, which only carries it; the
    /// endpoint types' owner (server start) completes it.
    /// </summary>
    [Serializable]
    public class BasicHTTPEndPointDefinition
    {
    }
}
