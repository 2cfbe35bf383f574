using Welnotec.Components;
using Decisions.Silverlight.UI.Forms;

namespace ZalvoVia.Mvc.Host.Helpers
{
    using TorveNor.ServiceLayer.Services.ContextData;
    using TorveNor;

    /// <summary>
    /// A checkbox always holds true or false, so it is never reported as missing even when
    /// required.
    /// </summary>
    public class CheckBoxValidationProvider : BaseComponentValidationProvider
    {
        public override ValidationIssue[] GetValidationIssues(SilverFormComponentBase component, DataPair value, string outcomeSenarioName)
        {
            //checkbox state need not be required as the check state true/false can be considered as an input.
            return new ValidationIssue[] { };
        }
    }
}
