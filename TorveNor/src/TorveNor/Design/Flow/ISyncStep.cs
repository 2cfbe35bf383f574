namespace TorveNor.Design.Flow
{
    /// <summary>A flow step that runs to completion on the flow's thread and names the outcome it ends in.</summary>
    public interface ISyncStep
    {
        ResultData Run(StepStartData data);
    }
}
