using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A library the web host loads (copied into its Bin).</summary>
    [ORMEntity("web_library")]
    public class WebLibrary : AbstractServiceResource
    {
    }
}
