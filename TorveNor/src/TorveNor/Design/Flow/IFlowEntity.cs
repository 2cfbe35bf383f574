namespace TorveNor.Design.Flow
{
    /// <summary>An element a flow factory creates for the flow designer to place in a flow.</summary>
    public interface IFlowEntity
    {
    }
}
