using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>Does an action's work on one entity, with the answer the user gave (a note, a number, a text...; null for a plain confirm).</summary>
    public interface IServerActionHandler
    {
        void Run(AbstractUserContext userContext, BaseActionType action, EntityAction entity, object answer);
    }
}
