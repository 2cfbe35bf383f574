/*
 * What an unhandled custom rule produces, and where a rule's input comes from.
 */
namespace Decisions.Silverlight.UI.Forms
{
    public enum CustomRuleNonHandledBehavior
    {
        Ignore = 0,
        ValidationWarn = 1,
        ValidationError = 2
    }
    
    public enum FormCustomRuleInputType
    {
        InputData = 0,
        Form = 1
    }
}
