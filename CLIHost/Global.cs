using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace Decisions.CLI.Host.Utilities
{
    /// <summary>
    /// The CLI session: who is logged in and what is selected.
    /// </summary>
    public static class Global
    {
        public static AbstractUserContext UserContext { get; set; }
        public static EntityReference CurrentEntity { get; set; }
        public static Folder CurrentFolder { get; set; }
    }

    public class EntityReference
    {
        public string Id { get; set; }
        public string TypeName { get; set; }
    }
}
