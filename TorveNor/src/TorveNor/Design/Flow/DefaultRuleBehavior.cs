namespace TorveNor.Design.Flow
{
    /// <summary>The behavior of a rule that names none.</summary>
    public class DefaultRuleBehavior : IRuleBehavior
    {
    }
}
