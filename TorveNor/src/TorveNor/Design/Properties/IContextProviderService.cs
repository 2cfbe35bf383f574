using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
    [ServiceContract]
    public interface IContextProviderService
    {
        [OperationContract] string RegisterEditor(AbstractUserContext userContext, string contextId);
        [OperationContract] ContextProviderNode GetSnapshot(AbstractUserContext userContext, string editingContextId);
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
