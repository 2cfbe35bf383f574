/*
 * Runs a form data flow through the form service and maps its named outputs back to form data
 * names. InternalRun collects the flow's inputs from the raw form data and sends them, along with
 * the tracking id and flow id, to the service. GetData then reads the stored result only once the
 * handler's state is Completed, and returns an empty array before that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Security;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime
{
    internal sealed class DataFlowHandler : BaseFormRuleHandler
    {
        private FormDataFlow flow;
        public DataFlowHandler(FormDataFlow flow)
        {
            // A null flow is rejected here, because Inputs and every other member read from it.
            if (flow == null) throw new ArgumentNullException("flow");
            this.flow = flow;
        }

        public override FormCustomRuleInput[] Inputs
        {
            get { return flow.FlowInputs; }
        }

        protected override DataPair[] InternalRun(IDictionary<string, object> rawData, string flowTrackingId)
        {
            var inputData = GetInputData(rawData, flow.FlowInputs);

            var client = new FormServiceClient();
            var results = client.RunComplexRuleOrFlow(ContextHolder.GetCurrentUserContext(), flowTrackingId, flow.FlowId, inputData);

            return results;
        }

        internal Tuple<string, object>[] GetData()
        {
            if (State != FormRuleHandlerState.Completed) return new Tuple<string, object>[0];
            var lst = new List<Tuple<string, object>>();
            // Outputs that are null, marked as ignored, or without a form data name are skipped.
            // Each remaining output is paired with the result whose name matches its OutputName,
            // ignoring case.
            foreach (var output in flow.FlowOutputs ?? new FormDataFlowOutput[0])
            {
                if (output == null || output.Ignore || String.IsNullOrWhiteSpace(output.FormDataName)) continue;

                var dataPairs = result ?? new DataPair[0];
                var key = dataPairs.FirstOrDefault(dp => dp != null && String.Equals(dp.Name, output.OutputName, StringComparison.OrdinalIgnoreCase));
                // An output the flow did not return still gets an entry, with a null value.
                var val = key == null ? null : key.OutputValue;
                lst.Add(new Tuple<string, object>(output.FormDataName, val));
            }
            return lst.ToArray();
        }
    }

}
