namespace TorveNor.Design.Flow.Service.Execution
{
	/// <summary>A flow's instruction to show a form in the running session.</summary>
	public class BaseFormInSessionInstruction
	{
	}
}
