/*
 * States and contract for a form rule handler: Run takes raw form data and a flow tracking id, and
 * State reports Waiting, Completed or Failed. Inputs exposes the handler's rule inputs.
 */
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using TorveNor.Utilities;
using TorveNor.Data;
using System.Collections;
using System.ServiceModel;

namespace ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime
{
    public enum FormRuleHandlerState
    {
        Waiting,
        Completed,
        Failed
    }

    public interface IFormRuleHandler
    {
        FormCustomRuleInput[] Inputs { get; }
        FormRuleHandlerState State { get; }
        void Run(IDictionary<string, object> rawData, string flowTrackingId);
    }
}
