/*
 * Defines data carriers for a running form. FormDataHolder holds tracking, form and instance ids,
 * startup flags, the form's visibility and custom rules, and a title. FormIssues gathers per-key
 * visibility results, custom validation messages and consume-data calls for one form instance.
 * Small records hold those entries.
 */
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class FormDataHolder
    {
        public string FlowTrackingId { get; set; }
        public string FlowStepTrackingId { get; set; }
        public string FormId { get; set; }
        public string InstanceId { get; set; }
        public bool RunOutcomeRulesAtStartup { get; set; }
        public bool IsSuggestNextFormInstruction { get; set; }

        public FormVisibilityRule[] FormVisibilityRules { get; set; }
        public FormCustomRule[] FormCustomRules { get; set; }
        /// <summary>
        /// These flags are separate properties, so they are not derived from the rule arrays and
        /// must be set alongside them.
        /// </summary>
        public bool HasVisibilityRules { get; set; }
        public bool HasCustomRules { get; set; }

        public string Title = string.Empty;
    }

    public class FormIssues
    {
        public string FormId;
        public string FormInstanceId;
        public bool IsContinueFlow;
        /// <summary>
        /// These collections start empty rather than null, so entries can be added right away.
        /// </summary>
        public Dictionary<string, VisibilityIssues> VisibilityIssueses = new Dictionary<string, VisibilityIssues>(); 
        public Dictionary<string, CustomValidation[]> CustomValidations = new Dictionary<string, CustomValidation[]>();
        public List<ConsumeDataExecutionList> ConsumeDataExecutionList = new List<ConsumeDataExecutionList>(); 
        public bool IsFormSumbit = false;
        public bool IsFromStartUp = false;
    }
    public class VisibilityIssues
    {
        public bool EnableDisableControl;
        public bool ShowHideControl;
        public bool ShowHideResult;
        public bool EnableDisableResult;
        
    }

    public  class CustomValidation
    {
        public string Message { get; set; }
        /// <summary>
        /// Pairs each validation message with its break level.
        /// </summary>
        public TorveNor.BreakLevel BreakLevel { get; set; }
    }

    public class ConsumeDataExecutionList
    {
        public string ComponentId { get; set; }
        public object ConsumeDataParameter { get; set; }
    }
}
