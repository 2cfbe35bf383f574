/*
 * Client proxy that forwards both edit operations unchanged through Call; the id returned by
 * GetEditObjectContext is the one GetEditedObject expects.
 */
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
    public class FormEditServiceClient : ServiceClient<IFormEditService>
    {
        public string GetEditObjectContext(AbstractUserContext userContext, DataPair editObject) { return Call(s => s.GetEditObjectContext(userContext, editObject)); }
        public DataPair GetEditedObject(AbstractUserContext userContext, string editingContextId) { return Call(s => s.GetEditedObject(userContext, editingContextId)); }
    }
}
