using System.ServiceModel;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>Client of the folder service (its endpoint comes from the client's configuration).</summary>
	public class FolderServiceClient : ClientBase<IFolderService>, IFolderService
	{
		public BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId) => Channel.GetActionsForAnyEntity(userContext, types, entityTypeName, entityId);
		public void RunActionForEntity(AbstractUserContext userContext, string actionName, string entityTypeName, string entityId) => Channel.RunActionForEntity(userContext, actionName, entityTypeName, entityId);
	}
}
