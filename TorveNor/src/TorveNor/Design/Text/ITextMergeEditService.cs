/*
 * A WCF service contract with one operation, implemented on the server by TextMergeEditService.
 */
using System.ServiceModel;
using TorveNor.Design.Text.Cells;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Text
{
    /// <summary>Merges values being edited into stored text layouts.</summary>
    [ServiceContract]
    public interface ITextMergeEditService
    {
        /// <summary>
        /// inputsContextId names the form editing context whose edited object supplies the values
        /// merged into the grid.
        /// </summary>
        [OperationContract] CellsMergeResult DoCellsMergeWithEditingData(AbstractUserContext userContext, string cellsMergeId, string inputsContextId);
    }
}
