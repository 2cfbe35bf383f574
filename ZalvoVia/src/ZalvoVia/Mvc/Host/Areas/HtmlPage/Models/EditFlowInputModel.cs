/*
 * Holds the state for editing a flow's inputs, including ids, input descriptions, selection,
 * visibility and button texts, and fetches those descriptions for the current user.
 */
using System.Collections.Generic;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class EditFlowInputModel
    {
        public readonly object InputsLock = new object();
        public IDictionary<string, object> Parameters;
        public string FlowId;
        public string FolderId;
        public DataDescription[] FlowInputs;
        public string SelectedInputId;
        public string SelectedInputName;
        public string TopFlowInstanceID { get; set; }
        public bool IsInputListVisible;
        public bool AllowSaving;
        public string SaveAndRunButtonContent = string.Empty;
        public string RunButtonContent = string.Empty;
        public string EditingContext;

        /// <summary>
        /// Asks the flow execution service for this flow's input descriptions under the current
        /// user's context. The result is returned and not stored in FlowInputs.
        /// </summary>
        public DataDescription[] GetInputs(string flowId)
        {
            var flowExecService = ServiceHolder.FlowExecutionService;
            return flowExecService.GetFlowInputs(ContextHolder.GetCurrentUserContext(), flowId);
        }
    }
}
