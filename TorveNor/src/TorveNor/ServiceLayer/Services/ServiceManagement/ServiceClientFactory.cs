using System.ServiceModel.Channels;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// Where the generated services clients call by default: the binding and the base URL that a
    /// service's name is appended to. Only the members the generated clients read.
    /// </summary>
    public static class ServiceClientFactory
    {
        public static Binding Binding { get; set; }

        public static string BaseUrl { get; set; }
    }
}
