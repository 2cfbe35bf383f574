/*
 * Form rule settings and the basic contracts for form components, containers and rules; two enum
 * members carry display labels through Description.
 */
using System.ComponentModel;

namespace Decisions.Silverlight.UI.Forms
{
    /// <summary>
    /// Choices for a custom rule that is left unhandled.
    /// </summary>
    public enum CustomRuleNonHandledBehavior
    {
        Ignore,
        ValidationWarn,
        ValidationError
    }

    public enum FormCustomRuleInputType
    {
        InputData,
        Form,
        LastPostbackButton,
        PostbackButtonsList
    }

    public enum FormVisibilityRuleType
    {
        [Description("Enable / Disable")]
        EnableDisable,
        [Description("Hide / Show")]
        HideShow
    }

    public interface IFormComponent
    {
        string ComponentName { get; }
        double RequestedHeight { get; }
        double RequestedWidth { get; }
    }

    public interface IFormContainer
    {
        /// <summary>
        /// Containers expose their children as components, so a form tree can be walked.
        /// </summary>
        IFormComponent[] Children { get; }
    }

    public interface IFormRule
    {
        string RuleId { get; }
        FormCustomRuleInput[] RuleInputs { get; }
        string[] Triggers { get; }
        void UpdateFormRuleData();
    }
}
