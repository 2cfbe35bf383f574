using System.ServiceModel;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// The folder service's contract, owned by the folders' area; here with the one operation the CLI host calls
    /// (ZenreLia also names it to find the core's assembly).
    /// </summary>
    [ServiceContract]
    public interface IFolderService
    {
        /// <summary>
        /// The actions of the given types that the user may run on the entity (or folder) entityId of type entityTypeName.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(SessionUserContext))]
        BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId);
    }
}
