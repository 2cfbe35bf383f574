/*
 * Runs a form visibility rule through the form service and exposes its outcome as a bool.
 * InternalRun gathers the rule inputs from the raw form data and wraps the service's answer in a
 * single "result" DataPair, which GetResult then reads back.
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.ContextData;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime
{
    internal sealed class VisibilityRuleHandler : BaseFormRuleHandler
    {
        private FormVisibilityRule rule = null;
        public VisibilityRuleHandler(FormVisibilityRule rule)
        {
            // Rejects a null rule, so the rule field is set for every constructed handler.
            if (rule == null) throw new ArgumentNullException("rule");
            this.rule = rule;
        }

        public override FormCustomRuleInput[] Inputs
        {
            get 
            {
                return rule.RuleInputs;
            }
        }

        protected override DataPair[] InternalRun(IDictionary<string, object> rawData, String flowTrackingId)
        {
            DataPair[] data = GetInputData(rawData, rule.RuleInputs);
            FormServiceClient formService = new FormServiceClient();
            bool result = formService.RunRuleOrFlow(ContextHolder.GetCurrentUserContext(), flowTrackingId, rule.RuleId, data);
            return new DataPair[] { new DataPair() { Name = "result", OutputValue = result } };
        }

        /// <summary>
        /// Returns true only when the run completed and left exactly one DataPair holding a bool
        /// true; failed or unfinished runs and malformed results all count as false.
        /// </summary>
        internal bool GetResult()
        {
            if (State != FormRuleHandlerState.Completed)
                return false;
            return (result == null || result.Length != 1 || !(result[0].OutputValue is bool)) ? false : (bool)result[0].OutputValue;
        }

        internal String RuleName
        {
            get
            {
                return rule.RuleName;
            }
        }
    }
}
