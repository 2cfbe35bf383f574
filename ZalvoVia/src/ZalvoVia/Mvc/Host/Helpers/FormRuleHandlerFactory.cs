/*
 * Builds a handler for each kind of form rule and drives the handlers in two steps. RunRules
 * executes every handler against the form data. ProcessRules then collects the results of handlers
 * that have left the Waiting state and pushes them to the run surface. Results are applied in
 * order: validation, then visibility, then data flows, and finally outcome path selection.
 */
namespace ZalvoVia.Mvc.Host.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime;
    using Decisions.Silverlight.UI.Forms;

    using TorveNor;
    using TorveNor.Utilities;

    internal static class FormRuleHandlerFactory
    {
        /// <summary>
        /// Type tests run in order and the first match wins. A null rule throws
        /// ArgumentNullException, and a rule of any other type throws InvalidOperationException.
        /// </summary>
        internal static IFormRuleHandler GetHandler(IFormRule rule)
        {
            if (rule == null)
                throw new ArgumentNullException("rule");

            if (rule is FormCustomRule)
                return new ValidationRuleHandler((FormCustomRule)rule);

            if (rule is FormVisibilityRule)
                return new VisibilityRuleHandler((FormVisibilityRule)rule);

            if (rule is FormDataFlow)
                return new DataFlowHandler((FormDataFlow)rule);

            if (rule is FormOutcomeRuleGroup)
                return new OutcomeRuleHandler((FormOutcomeRuleGroup)rule);

            throw new InvalidOperationException(string.Format("Unknow form rule type: '{0}'.", rule.GetType().Name));
        }

        internal static void RunRules(IFormRuleHandler[] handlers, string flowTrackingId, IDictionary<string, object> formData)
        {
            if (handlers == null || handlers.Length == 0)
                return;

            foreach (IFormRuleHandler handler in handlers)
            {
                // Null entries are skipped so a partly filled array still runs; handlers run in
                // array order.
                if (handler == null)
                    continue;

                handler.Run(formData, flowTrackingId);
            }
        }

        internal static void ProcessRules(IFormRuleHandler[] handlers, BaseFormRunSurface surface)
        {
            // A null or empty array returns before the surface is checked, so a null surface is
            // rejected only when there is work to do.
            if (handlers == null || handlers.Length == 0)
                return;

            if (surface == null)
                throw new ArgumentNullException("surface");

            // This is a deferred query that each OfType below filters again. Validation handlers
            // are taken in any state other than Waiting, while the other kinds are taken only once
            // Completed.
            IEnumerable<IFormRuleHandler> finishedHandlers = handlers.Where(h => h != null && h.State != FormRuleHandlerState.Waiting);

            // Process validation rules
            ValidationRuleHandler[] validationHandlers = finishedHandlers.OfType<ValidationRuleHandler>().ToArray();

            if (validationHandlers != null && validationHandlers.Length > 0)
            {
                // Each tuple pairs the rule's name with the issues its handler reports.
                var rules = validationHandlers.Select(vh => new Tuple<string, ValidationIssue[]>(vh.Rule.RuleName, vh.GetIssues())).ToArray();
                surface.UpdateValidationRules(rules);
            }

            // Process visibility
            VisibilityRuleHandler[] visibilityHandlers = finishedHandlers.Where(h => h.State == FormRuleHandlerState.Completed).OfType<VisibilityRuleHandler>().ToArray();

            if (visibilityHandlers != null && visibilityHandlers.Length > 0)
            {
                var rules = visibilityHandlers.Select(h => new Tuple<string, bool>(h.RuleName, h.GetResult())).ToArray();
                surface.UpdateVisibilityRules(rules);
            }

            // Process data flows
            DataFlowHandler[] dataFlows = finishedHandlers.Where(h => h.State == FormRuleHandlerState.Completed).OfType<DataFlowHandler>().ToArray();

            if (dataFlows != null && dataFlows.Length > 0)
            {
                // Each completed data flow contributes its data, and ExpandLists combines it into
                // one array before the surface update.
                var data = dataFlows.Select(h => h.GetData()).ExpandLists().ToArray();
                surface.UpdateDataFlowsData(data);
            }

            // Process outcome
            OutcomeRuleHandler[] outcomeRuleHandlers = finishedHandlers.Where(h => h.State == FormRuleHandlerState.Completed).OfType<OutcomeRuleHandler>().ToArray();
            if (outcomeRuleHandlers != null && outcomeRuleHandlers.Length > 0)
            {
                // Each completed outcome handler with a true result and a non-blank OutcomePath
                // selects that path, so several paths can be selected, in handler order.
                foreach (OutcomeRuleHandler handler in outcomeRuleHandlers)
                {
                    if (!handler.GetResult())
                        continue;

                    if (string.IsNullOrWhiteSpace(handler.OutcomePath))
                        continue;

                    surface.SelectPath(handler.OutcomePath, true);
                }
            }
        }
    }
}
