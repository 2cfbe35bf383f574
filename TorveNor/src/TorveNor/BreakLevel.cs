namespace TorveNor
{
	/// <summary>How serious a validation issue is.</summary>
	public enum BreakLevel
	{
		Warning,
		Break
	}
}
