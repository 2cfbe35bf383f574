using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.PeerCache
{
    /// <summary>
    /// The WCF host of the peer cache service.
    /// </summary>
    public static class PeerCacheServiceHost
    {
        private static ServiceHost host;

        public static void Close()
        {
            if (host == null) return;
            host.Close();
            host = null;
        }
    }
}
