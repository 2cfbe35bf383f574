using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A zip of web pages unpacked into the web host.</summary>
    [ORMEntity("web_pages_file")]
    public class WebPagesFile : AbstractServiceResource
    {
    }
}
