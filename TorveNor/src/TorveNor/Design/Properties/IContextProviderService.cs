using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
	/// <summary>
	/// Objects edited on the server: a client registers an editing context for a stored context id and then reads
	/// its nodes, issues and sub-contexts and ends the edit, each call naming the editing context.
	/// </summary>
	[ServiceContract]
	public interface IContextProviderService
	{
		[OperationContract] string RegisterEditor(AbstractUserContext userContext, string contextId);
		[OperationContract] ContextNode[] GetChildrenNodes(AbstractUserContext userContext, string editingContextId, string[] path);
		[OperationContract] ValidationIssue[] GetInvalidReasons(AbstractUserContext userContext, string editingContextId);
		[OperationContract] ObjectEditorInformation GetObjectEditors(AbstractUserContext userContext, string editingContextId);
		[OperationContract] string CreateContextForProperty(AbstractUserContext userContext, string editingContextId, string[] path, int? index);
		[OperationContract] object GetEditorConfigurationValue(AbstractUserContext userContext, string editingContextId, string[] path, string key);
		[OperationContract] object GetValue(AbstractUserContext userContext, string editingContextId, string[] path);
		[OperationContract] void SetValue(AbstractUserContext userContext, string editingContextId, string[] path, object value);
		[OperationContract] void EditComplete(AbstractUserContext userContext, string editingContextId, EditCompleteType result, bool persistent);
	}
}
