namespace TorveNor.ServiceLayer.Actions
{
	/// <summary>An action offered on an entity (listed by the client's cache per folder).</summary>
	public class BaseActionType
	{
	}
}
