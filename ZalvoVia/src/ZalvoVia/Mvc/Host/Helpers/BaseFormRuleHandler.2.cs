using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime;

namespace ZalvoVia.Mvc.Host.Helpers
{
#if BASEFORMRULEHANDLER_2 // another version of BaseFormRuleHandler; the one built is BaseFormRuleHandler.cs (its subclasses fit it)
    /// <summary>Custom Rule Execution context Handler</summary>
    public abstract class BaseFormRuleHandler : IFormRuleHandler
    {
        /// <summary>Silverlight seems to have a bug, where int32 data type is transferred and converted to Int16, in this case we are explicitly converting int16 to int32</summary>
        protected const bool CONVERT_INT16_TO_INT32 = true;
		
        public string RuleId { get; set; }
        public string ComponentName { get; set; }
        public DataPair[] Input { get; set; }
        public abstract FormCustomRuleInput[] Inputs { get; }

        public FormRuleHandlerState State { get; private set; }
        public string ErrorMessage { get { return error != null ? error.Message : String.Empty; } }



        public string Run(DataPair[] input)
        {
            // A rerun while a run is active detaches the status handler so a late reply from the
            // earlier run cannot change this run's state.
            if (State == FormRuleHandlerState.Waiting)
            {
                Decisions.Silverlight.UI.Services.RuleServiceClient.GetFlowStatusCompleted -= ruleService_GetRuleStatusCompleted;
            }
            State = FormRuleHandlerState.Waiting;

            String flowTrackingID = FlowController.GenerateFlowInstanceID();
	        
	        FormServiceClient client = new FormServiceClient();
	        // The call blocks until the rule or flow returns, so State is already final when the
	        // tracking id comes back; a null input is sent as an empty array.
	        bool result = ((IFormService) client).RunRuleOrFlow(ContextHolder.GetCurrentUserContext(), flowTrackingID, this.RuleId,
		        input ?? new DataPair[0]);

			if (result)
				State = FormRuleHandlerState.Completed;
			else
				State = FormRuleHandlerState.Failed;
	            
            return flowTrackingID;
        }

        Exception error;
        protected DataPair[] result;

        void ruleService_GetRuleStatusCompleted(object sender, Decisions.Silverlight.UI.Services.GetFlowStatusCompletedEventArgs e)
        {
            error = e.Error;
            // Results come back as JSON and are parsed into pairs; a missing result becomes an
            // empty array.
            result = e.Result != null ? JSONHelper.ConvertArrayFromJSON<DataPair>(e.Result.Data) : new DataPair[0];
            if (e.Result == null)
            {
                State = FormRuleHandlerState.Failed;
                return;
            }
            switch (e.Result.Status)
            {
                case SynchronousFlowStatus.Success:
                    State = FormRuleHandlerState.Completed;
                    break;
                default:
                    State = FormRuleHandlerState.Failed;
                    break;
            }
        }

          
        protected virtual DataPair[] InternalRun(IDictionary<string, object> rawData, string flowInstanceId)
        {
            DataPair[] data = GetInputData(rawData, Inputs);

            ServiceClient client = ServiceClientFactory.CreateServiceClient<IRuleServiceClient, RuleServiceClient>();
            var ruleResult = ((IRuleService)client).RunRule2(RuleId, data);

            return ruleResult.Outputs.ToArray();
        }

        /// <summary>Gets the input pair from a rule group data and current data by name</summary>
        /// <param name="rawData">Current data</param>
        /// <param name="inputs">The rule group input definition</param>
        public static DataPair[] GetInputData(IDictionary<string, object> rawData, params FormCustomRuleInput[] inputs)
        {
            List<DataPair> pair = new List<DataPair>();

            // Only inputs whose object name appears in the current data are passed on; a null
            // dictionary or no inputs gives an empty array.
            if (rawData != null && !ArrayUtilities.IsEmpty(inputs))
            {
                foreach (FormCustomRuleInput input in inputs)
                {
                    object value;
                    if (rawData.TryGetValue(input.ObjectName, out value))
                    {
                        DataPair data = new DataPair() { Name = input.ParameterName, Value = value };
                        // InitialUnset sends no value, only the source name, so the server
                        // resolves the initial value itself.
                        if (input.BindingMode == ParameterBindingMode.InitialUnset)
                        {
                            data.Value = null;
                            data.InitialValueName = input.ObjectName;
                        }
                        else if (CONVERT_INT16_TO_INT32 && value is Int16)
                            data.Value = Convert.ToInt32(value);

                        pair.Add(data);
                    }
                }
            }

            return pair.ToArray();
        }
    }

#endif
    /// <summary>Target shared Data between all rules in group</summary>
    internal sealed class OutcomeRuleHandler : BaseFormRuleHandler
    {
        internal bool GetResult()
        {
            // True only for a completed run that produced exactly one pair holding a bool output;
            // any other shape counts as false.
            if (State != FormRuleHandlerState.Completed) return false;
			// result should always have at least 1 result;
            return (result != null && result.Length == 1 && result[0].OutputValue is bool) ? (bool) result[0].OutputValue : false;
        }

        private FormOutcomeRuleGroup group;
        public OutcomeRuleHandler(FormOutcomeRuleGroup group)
        {
            if (group == null) throw new ArgumentNullException("group");
            this.group = group;
        }


        public override FormCustomRuleInput[] Inputs { get { return ((IFormRule)group).RuleInputs; } }
        public string OutcomePath { get { return group.OutcomePath; } }

        protected override DataPair[] InternalRun(IDictionary<string, object> rawData, string flowTrackingId)
        {
            // Every rule must pass: the first failure stops the loop, and a group with no rules is
            // never allowed.
            bool result = true;

            if (!ArrayUtilities.IsEmpty(group.Rules))
            {
                FormServiceClient client = new FormServiceClient();
                foreach (FormOutcomeRule rule in group.Rules)
                {
                    DataPair[] groupInput = GetInputData(rawData, rule.Inputs);
                    // All rules share one flow tracking id, so their runs are grouped under the
                    // same instance.
                    bool res = client.RunRuleOrFlow(ContextHolder.GetCurrentUserContext(), flowTrackingId, rule.RuleId, groupInput);
                    if (!res)
                    {
                        result = false;
                        break;
                    }
                }                
            }
            else result = false;
	        // Wrapped as a single "result" pair to match the one-pair shape GetResult expects.
	        DataPair[] dataPair = new[] {new DataPair() {Name = "result", OutputValue = result}};
	        return dataPair;
        }
    }
}
