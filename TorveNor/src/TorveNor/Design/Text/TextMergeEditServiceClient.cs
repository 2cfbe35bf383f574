/*
 * Forwards one request, a cells merge run with editing data for a merge id and an inputs-context
 * id, through the base class's Call, and returns its CellsMergeResult.
 */
using TorveNor.Design.Text.Cells;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Text
{
    public class TextMergeEditServiceClient : ServiceClient<ITextMergeEditService>
    {
        public CellsMergeResult DoCellsMergeWithEditingData(AbstractUserContext userContext, string cellsMergeId, string inputsContextId) { return Call(s => s.DoCellsMergeWithEditingData(userContext, cellsMergeId, inputsContextId)); }
    }
}
