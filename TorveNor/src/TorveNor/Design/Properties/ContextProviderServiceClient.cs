/*
 * Client-side counterpart of IContextProviderService: each method hands the same operation, as a
 * lambda over the contract, to the inherited Call and returns its result, adding no logic of its
 * own. Ids, paths and values go through unchanged, so the rules of ContextProviderService hold for
 * every call.
 */
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
    public class ContextProviderServiceClient : ServiceClient<IContextProviderService>
    {
        /// <summary>
        /// Returns the provider id that every other call here takes, whatever its parameter is
        /// named.
        /// </summary>
        public string RegisterEditor(AbstractUserContext userContext, string editingContextId) { return Call(s => s.RegisterEditor(userContext, editingContextId)); }
        public ContextProviderNode GetSnapshot(AbstractUserContext userContext, string contextProviderId) { return Call(s => s.GetSnapshot(userContext, contextProviderId)); }
        public ContextProviderNode GetPartialSnapshot(AbstractUserContext userContext, string contextProviderId, string[] path) { return Call(s => s.GetPartialSnapshot(userContext, contextProviderId, path)); }
        /// <summary>
        /// Goes to the SetValue operation, which unwraps the DataPair's OutputValue.
        /// </summary>
        public void SetValue(AbstractUserContext userContext, string contextProviderId, string[] path, DataPair value) { Call(s => s.SetValue(userContext, contextProviderId, path, value)); }
        public string AddValueAndCreateContext(AbstractUserContext userContext, string contextProviderId, string[] path, string itemType) { return Call(s => s.AddValueAndCreateContext(userContext, contextProviderId, path, itemType)); }
        /// <summary>
        /// This and the indexed variant return an edit context id, which must go through
        /// RegisterEditor before use.
        /// </summary>
        public string CreateContextForProperty(AbstractUserContext userContext, string contextProviderId, string[] path) { return Call(s => s.CreateContextForProperty(userContext, contextProviderId, path)); }
        public string CreateContextForPropertyWithIndex(AbstractUserContext userContext, string contextProviderId, string[] path, int index) { return Call(s => s.CreateContextForPropertyWithIndex(userContext, contextProviderId, path, index)); }
        public ContextNode[] GetChildrenNodes(AbstractUserContext userContext, string editingContextId, string[] path) { return Call(s => s.GetChildrenNodes(userContext, editingContextId, path)); }
        public ValidationIssue[] GetInvalidReasons(AbstractUserContext userContext, string editingContextId) { return Call(s => s.GetInvalidReasons(userContext, editingContextId)); }
        public ObjectEditorInformation GetObjectEditors(AbstractUserContext userContext, string editingContextId) { return Call(s => s.GetObjectEditors(userContext, editingContextId)); }
        /// <summary>
        /// Reaches the operation named CreateContextForPropertyAt, which also registers the result
        /// and returns a provider id or null.
        /// </summary>
        public string CreateContextForProperty(AbstractUserContext userContext, string editingContextId, string[] path, int? index) { return Call(s => s.CreateContextForProperty(userContext, editingContextId, path, index)); }
        public object GetEditorConfigurationValue(AbstractUserContext userContext, string editingContextId, string[] path, string key) { return Call(s => s.GetEditorConfigurationValue(userContext, editingContextId, path, key)); }
        public object GetValue(AbstractUserContext userContext, string editingContextId, string[] path) { return Call(s => s.GetValue(userContext, editingContextId, path)); }
        /// <summary>
        /// Reaches the operation named SetObjectValue; the value goes unwrapped.
        /// </summary>
        public void SetValue(AbstractUserContext userContext, string editingContextId, string[] path, object value) { Call(s => s.SetValue(userContext, editingContextId, path, value)); }
        /// <summary>
        /// With persistent false the service drops the provider, so its id stops working.
        /// </summary>
        public void EditComplete(AbstractUserContext userContext, string editingContextId, EditCompleteType result, bool persistent) { Call(s => s.EditComplete(userContext, editingContextId, result, persistent)); }
    }
}
