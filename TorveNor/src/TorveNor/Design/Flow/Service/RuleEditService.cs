/*
 * Keeps flows opened for editing in a map shared by all callers of the single service instance.
 * OpenRuleForEditing stores a flow under a fresh GUID and returns that GUID. Every other method
 * passes the id to GetSession, which checks the user context and looks the flow up.
 * GetEditContextForRule registers the flow with FormEditService and returns that service's id, not
 * the rule session id.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.Data;

namespace TorveNor.Design.Flow.Service
{
    /// <summary>
    /// Rules opened for editing: each session holds the stored rule (a flow) by its session id; its data are the rule's inputs.
    /// </summary>
    [AutoRegisterService("RuleEditService", typeof(IRuleEditService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class RuleEditService : IRuleEditService
    {
        /// <summary>
        /// Maps each session id to its flow; it is concurrent because the one service instance
        /// serves every call.
        /// </summary>
        private readonly ConcurrentDictionary<string, Flow> sessions = new ConcurrentDictionary<string, Flow>();

        private Flow GetSession(AbstractUserContext userContext, string ruleSessionId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Flow rule;
            // The null id is tested first because ConcurrentDictionary.TryGetValue throws on a
            // null key; a null id and an unknown id both end as ArgumentException.
            if (ruleSessionId == null || !sessions.TryGetValue(ruleSessionId, out rule))
                throw new ArgumentException("No rule session " + ruleSessionId);
            return rule;
        }

        public string OpenRuleForEditing(AbstractUserContext userContext, string ruleId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            string ruleSessionId = Guid.NewGuid().ToString();
            // Whatever FlowEngine.GetFlow returns is stored under the new id, and each call opens
            // a separate session, even for the same rule.
            sessions[ruleSessionId] = FlowEngine.GetFlow(ruleId);
            return ruleSessionId;
        }

        public string GetEditContextForRule(AbstractUserContext userContext, string ruleSessionId)
        {
            return FormEditService.Instance.GetEditObjectContext(userContext, new DataPair("Input", GetSession(userContext, ruleSessionId)));
        }

        /// <summary>The rule's inputs, each saying whether it has members (that is not stored with the rule).</summary>
        public DataDescription[] GetDataDescriptions(AbstractUserContext userContext, string ruleSessionId)
        {
            DataDescription[] inputs = GetSession(userContext, ruleSessionId).InputData ?? new DataDescription[0];
            foreach (DataDescription input in inputs)
            {
                Type type = DataUtilities.GetNativeType(input.Type);
                // Both flags get the same value, and both are false when the type name resolves to
                // no native type.
                input.HasReadableSubElements = input.HasWritableSubElements = type != null && DataUtilities.IsComposite(type);
            }
            return inputs;
        }

        /// <summary>The readable members under the dotted path ("Order.Customer") of the rule's inputs.</summary>
        public DataDescription[] GetSubDataDescriptions(AbstractUserContext userContext, string ruleSessionId, string dataPath)
        {
            DataDescription[] descriptions = GetDataDescriptions(userContext, ruleSessionId);
            // For "Order.Customer" the loop takes the input named Order, then Customer among its
            // readable members; names must match exactly, and a segment with no match passes null
            // on.
            foreach (string name in dataPath.Split('.'))
                descriptions = DataUtilities.GetDataDescriptions(descriptions.FirstOrDefault(d => d.Name == name), DataDescriptionType.Readable);
            return descriptions;
        }
    }
}
