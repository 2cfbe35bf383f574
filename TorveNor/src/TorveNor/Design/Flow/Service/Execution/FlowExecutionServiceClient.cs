namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>The client of the FlowExecutionService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class FlowExecutionServiceClient
    {
    }
}
