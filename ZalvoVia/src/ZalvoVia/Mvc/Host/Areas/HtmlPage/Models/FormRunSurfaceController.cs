/*
 * Declares string constants naming the parameters used when running a flow form, such as flow,
 * folder and input ids, instructions, tracking ids, flow and positional data and restart. A
 * Parameters dictionary holds their values.
 */
using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class FormRunSurfaceController
    {
        public const string Parameter_InputsFromParameters = "InputsFromParameters";
        public const string Parameter_FlowId = "flowId";
        public const string Parameter_FolderId = "folderId";
        public const string Parameter_FlowInputId = "flowInputId";
        public const string Parameter_FormInstruction = "formInstruction";
        public const string Parameter_FlowInstruction = "flowInstruction";
        public const string Parameter_FlowTrackingId = "flowTrackingId";
        public const string Parameter_StepTrackingId = "stepTrackingId";
        public const string Parameter_FlowData = "flowData";
        public const string Parameter_PositionalData = "positionalData";
        public const string Parameter_Restart = "restart";

        public IDictionary<string, object> Parameters;
    }
}
