namespace TorveNor.Design.Flow.Service.Execution
{
	/// <summary>What a running flow asks its client to do next.</summary>
	public class FlowExecutionStateInstruction
	{
	}
}
