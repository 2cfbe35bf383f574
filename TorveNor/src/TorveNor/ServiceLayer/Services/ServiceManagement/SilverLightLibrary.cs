using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A library the Silverlight client loads.</summary>
    [ORMEntity("silverlight_library")]
    public class SilverLightLibrary : AbstractServiceResource
    {
    }
}
