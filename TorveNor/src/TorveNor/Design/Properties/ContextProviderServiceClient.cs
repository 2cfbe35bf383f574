using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
    public class ContextProviderServiceClient : ServiceClient<IContextProviderService>
    {
        public string RegisterEditor(AbstractUserContext userContext, string editingContextId) { return Call(s => s.RegisterEditor(userContext, editingContextId)); }
        public ContextProviderNode GetSnapshot(AbstractUserContext userContext, string contextProviderId) { return Call(s => s.GetSnapshot(userContext, contextProviderId)); }
        public ContextProviderNode GetPartialSnapshot(AbstractUserContext userContext, string contextProviderId, string[] path) { return Call(s => s.GetPartialSnapshot(userContext, contextProviderId, path)); }
        public void SetValue(AbstractUserContext userContext, string contextProviderId, string[] path, DataPair value) { Call(s => s.SetValue(userContext, contextProviderId, path, value)); }
        public string AddValueAndCreateContext(AbstractUserContext userContext, string contextProviderId, string[] path, string itemType) { return Call(s => s.AddValueAndCreateContext(userContext, contextProviderId, path, itemType)); }
        public string CreateContextForProperty(AbstractUserContext userContext, string contextProviderId, string[] path) { return Call(s => s.CreateContextForProperty(userContext, contextProviderId, path)); }
        public string CreateContextForPropertyWithIndex(AbstractUserContext userContext, string contextProviderId, string[] path, int index) { return Call(s => s.CreateContextForPropertyWithIndex(userContext, contextProviderId, path, index)); }
        public ValidationIssue[] GetInvalidReasons(AbstractUserContext userContext, string contextProviderId) { return Call(s => s.GetInvalidReasons(userContext, contextProviderId)); }
    }
}
