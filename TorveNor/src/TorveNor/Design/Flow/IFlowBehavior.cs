namespace TorveNor.Design.Flow
{
    /// <summary>What kind of flow a flow is (its behavior); stored with the flow, named on its registration (BehaviorType).</summary>
    public interface IFlowBehavior
    {
    }
}
