/*
 * WCF contract for the server-held property editors; ids returned by RegisterEditor are the keys
 * for the later calls, and the create operations return ids that must be registered before use.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
    /// <summary>The property grids the server keeps: an editor over an object opened for editing, its snapshots and the values set back.</summary>
    [ServiceContract]
    public interface IContextProviderService
    {
        /// <summary>
        /// Turns an edit context id into a provider id.
        /// </summary>
        [OperationContract] string RegisterEditor(AbstractUserContext userContext, string editingContextId);
        [OperationContract] ContextProviderNode GetSnapshot(AbstractUserContext userContext, string contextProviderId);
        [OperationContract] ContextProviderNode GetPartialSnapshot(AbstractUserContext userContext, string contextProviderId, string[] path);
        /// <summary>
        /// Takes the value wrapped in a DataPair; the SetObjectValue operation takes it bare.
        /// </summary>
        [OperationContract] void SetValue(AbstractUserContext userContext, string contextProviderId, string[] path, DataPair value);
        /// <summary>
        /// These three return an edit context id or null, not a provider id.
        /// </summary>
        [OperationContract] string AddValueAndCreateContext(AbstractUserContext userContext, string contextProviderId, string[] path, string itemType);
        [OperationContract] string CreateContextForProperty(AbstractUserContext userContext, string contextProviderId, string[] path);
        [OperationContract] string CreateContextForPropertyWithIndex(AbstractUserContext userContext, string contextProviderId, string[] path, int index);
        /// <summary>
        /// Here editingContextId is a provider id from RegisterEditor.
        /// </summary>
        [OperationContract] ContextNode[] GetChildrenNodes(AbstractUserContext userContext, string editingContextId, string[] path);
        [OperationContract] ValidationIssue[] GetInvalidReasons(AbstractUserContext userContext, string editingContextId);
        [OperationContract] ObjectEditorInformation GetObjectEditors(AbstractUserContext userContext, string editingContextId);
        /// <summary>
        /// WCF needs a distinct name for each operation, so the overloads are exposed as
        /// CreateContextForPropertyAt and SetObjectValue.
        /// </summary>
        [OperationContract(Name = "CreateContextForPropertyAt")] string CreateContextForProperty(AbstractUserContext userContext, string editingContextId, string[] path, int? index);
        [OperationContract] object GetEditorConfigurationValue(AbstractUserContext userContext, string editingContextId, string[] path, string key);
        [OperationContract] object GetValue(AbstractUserContext userContext, string editingContextId, string[] path);
        [OperationContract(Name = "SetObjectValue")] void SetValue(AbstractUserContext userContext, string editingContextId, string[] path, object value);
        /// <summary>
        /// With persistent false the provider is dropped after the edit ends.
        /// </summary>
        [OperationContract] void EditComplete(AbstractUserContext userContext, string editingContextId, EditCompleteType result, bool persistent);
    }
}
