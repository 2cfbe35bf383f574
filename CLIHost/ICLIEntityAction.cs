using System.Collections.Generic;
using System.IO;
using Decisions.CLI.UI;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace Decisions.CLI.UI.Interfaces
{
    /// <summary>
    /// The class a server action names in its CLIActionHandler: it runs the action on the selected entity.
    /// </summary>
    public interface ICLIEntityAction
    {
        string Name { get; }
        string GetUsage();
        void SetUserContext(AbstractUserContext userContext);
        void SetEntityAction(BaseActionType action);
        void SetEntityID(string entityId, string entityTypeName);
        void Execute(Dictionary<string, Argument> args, TextReader input, TextWriter output);
    }
}
