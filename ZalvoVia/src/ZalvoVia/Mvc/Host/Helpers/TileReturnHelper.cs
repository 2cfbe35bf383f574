/*
 * Starts a flow for a folder. It returns the flow's TileReturn only when the flow finishes at once
 * with one as its first result, and null for every other outcome.
 */
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.Metro;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace ZalvoVia.Mvc.Host.Helpers
{
	public static class TileReturnHelper
	{
		/// <summary>
		/// This function will handle starting a flow, and returning its results if it is TileReturn result
		/// </summary>
		public static TileReturn ExecuteFlow(AbstractUserContext userContext, string flowId, string folderId)
		{
			DataDescription[] inputs = ServiceHolder.FlowExecutionService.GetFlowInputs(userContext, flowId);
			FlowExecutionStateInstruction instruction = null;

			if (ArrayUtilities.IsEmpty(inputs))
			{
				instruction = ServiceHolder.FlowExecutionService.StartFlow(userContext, flowId);
			}
			else
			{
				// Exactly one input receives the folder ID by position. With two or more inputs no
				// flow is started, and the result is null.
				if (inputs.Length == 1)
				{
					instruction = ServiceHolder.FlowExecutionService.StartFlowWithPositionalData(userContext, flowId, new DataPair[] { new DataPair() { Name = "FolderID", OutputValue = folderId } });
				}
			}
			if (instruction is FlowCompletedInstruction) {
				DataPair[] results = (instruction as FlowCompletedInstruction).ResultData ?? new DataPair[0];
				// Only the first result is checked, so a completed flow whose first output is
				// anything else returns null.
				if (results.Length > 0 && results[0].OutputValue is TileReturn)
				{
					return results[0].OutputValue as TileReturn;
				}
			}

            return null;
		}
	}
}
