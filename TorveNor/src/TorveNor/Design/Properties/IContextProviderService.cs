using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Properties
{
    [ServiceContract]
    public interface IContextProviderService
    {
        [OperationContract] string RegisterEditor(AbstractUserContext userContext, string contextId);
        [OperationContract] ContextProviderNode GetSnapshot(AbstractUserContext userContext, string editingContextId);
    }
}
