namespace TorveNor.Design.Flow
{
    /// <summary>What kind of rule a rule is (its behavior); stored with the rule, named on its registration (BehaviorType).</summary>
    public interface IRuleBehavior
    {
    }
}
