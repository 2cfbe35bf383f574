/*
 * The three kinds of change that a help-related event can report.
 */
namespace TorveNor.ServiceLayer.Services.Translation
{
	public enum HelpEventType
	{
		Added,
		Changed,
		Removed
	}
}
