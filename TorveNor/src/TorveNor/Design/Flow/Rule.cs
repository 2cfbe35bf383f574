using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Flow
{
    /// <summary>A stored rule: a flow (as the rule editor opens it) with a rule behavior.</summary>
    public class Rule : Flow
    {
        [WritableValue]
        public IRuleBehavior RuleBehavior { get; set; }

        /// <summary>The rule's behavior; the default one when it names none.</summary>
        public IRuleBehavior GetRuleBehavior()
        {
            return RuleBehavior ?? new DefaultRuleBehavior();
        }
    }
}
