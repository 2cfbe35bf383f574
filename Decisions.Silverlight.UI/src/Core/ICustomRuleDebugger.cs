/*
 * Starts a custom rule debugger for the rule with the given id.
 */
namespace Decisions.Silverlight.UI.Core
{
    public interface ICustomRuleDebugger
    {
        void Start(string ruleId);
    }
}
