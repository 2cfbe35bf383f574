using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A library an agent loads.</summary>
    [ORMEntity("agent_library")]
    public class AgentLibrary : AbstractServiceResource
    {
    }
}
