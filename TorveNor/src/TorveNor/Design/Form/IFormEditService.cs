using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
    /// <summary>Objects opened for editing: the editors (ContextProviderService) work on them by their editing context id.</summary>
    [ServiceContract]
    public interface IFormEditService
    {
        [OperationContract] string GetEditObjectContext(AbstractUserContext userContext, DataPair editObject);
        [OperationContract] DataPair GetEditedObject(AbstractUserContext userContext, string editingContextId);
    }
}
