using System.ServiceModel;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
	/// <summary>The actions offered on an entity (of any type, by its id) and running one of them.</summary>
	[ServiceContract]
	public interface IFolderService
	{
		[OperationContract] BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId);
		[OperationContract] void RunActionForEntity(AbstractUserContext userContext, string actionName, string entityTypeName, string entityId);
	}
}
