using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
	/// <summary>Client of the context provider service (its endpoint comes from the client's configuration).</summary>
	public class ContextProviderServiceClient : ClientBase<IContextProviderService>, IContextProviderService
	{
		public string RegisterEditor(AbstractUserContext userContext, string contextId) => Channel.RegisterEditor(userContext, contextId);
		public ContextNode[] GetChildrenNodes(AbstractUserContext userContext, string editingContextId, string[] path) => Channel.GetChildrenNodes(userContext, editingContextId, path);
		public ValidationIssue[] GetInvalidReasons(AbstractUserContext userContext, string editingContextId) => Channel.GetInvalidReasons(userContext, editingContextId);
		public ObjectEditorInformation GetObjectEditors(AbstractUserContext userContext, string editingContextId) => Channel.GetObjectEditors(userContext, editingContextId);
		public string CreateContextForProperty(AbstractUserContext userContext, string editingContextId, string[] path, int? index) => Channel.CreateContextForProperty(userContext, editingContextId, path, index);
		public object GetEditorConfigurationValue(AbstractUserContext userContext, string editingContextId, string[] path, string key) => Channel.GetEditorConfigurationValue(userContext, editingContextId, path, key);
		public object GetValue(AbstractUserContext userContext, string editingContextId, string[] path) => Channel.GetValue(userContext, editingContextId, path);
		public void SetValue(AbstractUserContext userContext, string editingContextId, string[] path, object value) => Channel.SetValue(userContext, editingContextId, path, value);
		public void EditComplete(AbstractUserContext userContext, string editingContextId, EditCompleteType result, bool persistent) => Channel.EditComplete(userContext, editingContextId, result, persistent);
	}
}
