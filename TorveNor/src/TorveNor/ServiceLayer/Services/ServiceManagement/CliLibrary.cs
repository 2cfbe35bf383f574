using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A library the CLI host loads.</summary>
    [ORMEntity("cli_library")]
    public class CliLibrary : AbstractServiceResource
    {
    }
}
