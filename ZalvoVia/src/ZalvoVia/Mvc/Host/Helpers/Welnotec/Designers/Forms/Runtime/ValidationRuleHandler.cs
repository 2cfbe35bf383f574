/*
 * Runs a form's custom validation rule through the form service and turns its outcome into
 * validation issues. InternalRun collects the rule's inputs from the raw form data, runs the rule,
 * and wraps its boolean in a single DataPair named "result"; GetIssues later reads the State,
 * result and error left by the base handler to decide whether to report anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.ContextData;
using ZalvoVia.Security;
using ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime;

namespace ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime
{
    internal sealed class ValidationRuleHandler : BaseFormRuleHandler
    {
        private FormCustomRule _rule;

        internal FormCustomRule Rule
        {
            get { return _rule; }
            private set { _rule = value; }
        }

        /// <summary>
        /// Rejects a null rule, so Rule is non-null for every constructed handler.
        /// </summary>
        public ValidationRuleHandler(FormCustomRule rule)
        {
            if (rule == null) throw new ArgumentNullException("rule");
            Rule = rule;
        }

        public override FormCustomRuleInput[] Inputs
        {
            get 
            { 
                return Rule.Inputs; 
            }
        }

        protected override DataPair[] InternalRun(IDictionary<string, object> rawData, String flowTrackingId)
        {
            DataPair[] data = GetInputData(rawData, Rule.Inputs);

            FormServiceClient formService = new FormServiceClient();
           
            bool ruleResult = formService.RunRuleOrFlow(ContextHolder.GetCurrentUserContext(), flowTrackingId, Rule.RuleId, data);
            return new DataPair[] { new DataPair() { Name = "result", OutputValue = ruleResult } };
        }

        /// <summary>
        /// Yields at most one issue. A failed run reports the exception per RuleExceptionBehavior:
        /// ValidationError as Fatal, ValidationWarn with BreakLevel.None, any other non-Ignore
        /// value as nothing. A completed run reports an issue if the result is not a single bool or
        /// the bool is false; any other state reports nothing.
        /// </summary>
        internal ValidationIssue[] GetIssues()
        {
            if (Rule == null) return new ValidationIssue[0];
            ValidationIssue issue = null;
            if (State == FormRuleHandlerState.Failed && Rule.RuleExceptionBehavior != CustomRuleNonHandledBehavior.Ignore)
            {
                string message = Rule.RuleExceptionMessage ?? String.Empty;
                // The error text is appended when the rule asks for it or when no message is set,
                // e.g. "Check failed" plus an error "Timeout" gives "Check failed Timeout", and an
                // empty message gives just "Timeout".
                if (error != null && (Rule.AppendRuleException || String.IsNullOrWhiteSpace(message)))
                {
                    if (message.Length > 0 && message.Last() != ' ') message += ' ';
                    message += error.Message;
                }
                if (Rule.RuleExceptionBehavior == CustomRuleNonHandledBehavior.ValidationError)
                    issue = new ValidationIssue(message, String.Empty, BreakLevel.Fatal);
                else if (Rule.RuleExceptionBehavior == CustomRuleNonHandledBehavior.ValidationWarn)
                    issue = new ValidationIssue(message, String.Empty, BreakLevel.None);
            }
            else if (State == FormRuleHandlerState.Completed)
            {
                // A result that is missing, has more or fewer than one pair, or holds a non-bool
                // is reported with the rule's own BreakLevel rather than ignored.
                if (result == null || result.Length != 1 || !(result[0].OutputValue is bool))
                    issue = new ValidationIssue("Invalid rule return value.", String.Empty, Rule.BreakLevel);
                else
                {
                    bool b = (bool)result[0].OutputValue;
                    if (!b)
                    {
                        issue = new ValidationIssue(Rule.ValidationBreakText, String.Empty, Rule.BreakLevel);
                    }
                }
            }
            return issue == null ? new ValidationIssue[0] : new ValidationIssue[] { issue };
        }
    }
}
