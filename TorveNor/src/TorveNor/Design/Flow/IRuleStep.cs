namespace TorveNor.Design.Flow
{
    /// <summary>A step of a rule: it answers true or false for its input data.</summary>
    public interface IRuleStep
    {
        bool Run(StepStartData data);
    }
}
