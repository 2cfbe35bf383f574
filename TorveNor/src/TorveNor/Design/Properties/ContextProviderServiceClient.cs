using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
    public class ContextProviderServiceClient : ServiceClient<IContextProviderService>
    {
        public string RegisterEditor(AbstractUserContext userContext, string contextId) { return Call(s => s.RegisterEditor(userContext, contextId)); }
        public ContextProviderNode GetSnapshot(AbstractUserContext userContext, string editingContextId) { return Call(s => s.GetSnapshot(userContext, editingContextId)); }
    }
}
