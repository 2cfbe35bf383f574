/*
 * Reads flow inputs from request parameters and resumes a flow at a tracked step. Each request
 * value is checked, converted to the native type of its input and turned into a DataPair. Resuming
 * passes the instruction from the flow execution service to OnReceiveResult. A comparer matches
 * custom rule inputs by their type and one name field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Decisions.Silverlight.UI;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using ZalvoVia.Security;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Utilities;
using TorveNor.Design.Form;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Models;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class FormController : Controller
    {
        /// <summary>
        /// All three rule caches start null and nothing in this code fills them.
        /// </summary>
        internal Dictionary<string, Tuple<FormVisibilityRule, bool?>> visibilityRulesCache = null;
        internal Dictionary<string, List<string>> componentVisibilityRules = null;
        internal Dictionary<string, List<string>> componentEnableRules = null;

        private FormComponentsValidationFactory _componentsValidationFactory = new FormComponentsValidationFactory();
        /// <summary>
        /// Evaluated once, when the controller instance is constructed.
        /// </summary>
        private readonly bool isMobileRequest = Helpers.Helpers.IsMobileNotIpad();
        #region Getting Form Inputs

        /// <summary>
        /// Returns one DataPair per flow input, in declared order, and throws on the first input
        /// that fails a check. For example, an int input "count" sent as "5" yields Name "count"
        /// with OutputValue 5.
        /// </summary>
        private DataPair[] GetInputsFromParameters(DataDescription[] flowInputs)
        {
            List<DataPair> inputs = new List<DataPair>();
            foreach (DataDescription input in flowInputs)
            {
                // An empty value counts as missing here, so a required input cannot be passed as
                // an empty string.
                if (!input.CanBeNull && String.IsNullOrEmpty(Request[input.Name]))
                {
                    throw new Exception(String.Format("input '{0}' is required and was not passed in",input.Name));
                }

                // This type check runs after the required check, so a required non-native input
                // that was not sent is reported as missing.
                DecisionsNativeType decisionsNativeType = input.Type as DecisionsNativeType;
                if (decisionsNativeType == null)
                {
                    throw new Exception(String.Format("input from parameters must be a simple type input. Input Type = '{0}'", input.Type.Name));
                }

                // Convert.ChangeType throws a FormatException when a value cannot be parsed, such
                // as "abc" for an int input.
                Type nativeType = decisionsNativeType.ToNativeType();

                string inputValue = Request[input.Name];

                // A nullable input that was not sent stays null, and an empty value for a
                // non-string type also becomes null. Conversion uses the
                // current culture, so "1,5" parses differently by locale.
                object inputObj = (inputValue == null || (inputValue.Length == 0 && nativeType != typeof(string))) ? null : Convert.ChangeType(inputValue, nativeType);

                inputs.Add(new DataPair()
                {
                    Name = input.Name,
                    OutputValue = inputObj
                });
            }
            
            return inputs.ToArray();
       
        }
        
        #endregion Getting Form Inputs

        #region Receive Functions

        /// <summary>
        /// Restarts the flow at the step named by both tracking IDs, under the current user's
        /// context. The instanceID is not sent to the service and only goes to OnReceiveResult.
        /// </summary>
        public ActionResult ResumeFlowWithTrackingId(string flowTrackingId, string stepTrackignId, string instanceID)
        {
            FlowExecutionStateInstruction instruction = null;

            FlowExecutionServiceClient client = ServiceHolder.FlowExecutionService;
            instruction = client.RestartAtStep(UserContextHolder.GetCurrentUserContext(), flowTrackingId, stepTrackignId);

            return OnReceiveResult(instruction, instanceID);
        }

        #endregion Receive Functions
    }

    #region Private Classes

    /// <summary>
    /// Inputs of different InputType are never equal. Form inputs compare by FormDataName and all
    /// others by FormInputName, and other fields are ignored.
    /// </summary>
    internal sealed class FormCustomRuleInputDataComparer : IEqualityComparer<FormCustomRuleInput>
    {
        public bool Equals(FormCustomRuleInput x, FormCustomRuleInput y)
        {
            if (x == null && y == null)
                return true;
            if (x == null || y == null)
                return false;
            if (x.InputType != y.InputType)
                return false;
            if(x.InputType == FormCustomRuleInputType.Form)
                return x.FormDataName == y.FormDataName;
            else 
                return x.FormInputName == y.FormInputName;
        }

        public int GetHashCode(FormCustomRuleInput obj)
        {
            // A null input hashes to 0, which matches Equals treating two nulls as equal.
            if (obj == null)
                return 0;
            // Hashes the same name that Equals compares, so equal items hash alike.
            if (obj.InputType == FormCustomRuleInputType.Form)
                return (obj.FormDataName ?? string.Empty).GetHashCode();
            return (obj.FormInputName ?? string.Empty).GetHashCode();
        }
    }

    #endregion Private Classes
}
