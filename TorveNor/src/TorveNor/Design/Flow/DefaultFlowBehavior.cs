namespace TorveNor.Design.Flow
{
    /// <summary>The behavior of a flow that names none.</summary>
    public class DefaultFlowBehavior : IFlowBehavior
    {
    }
}
