namespace TorveNor.ServiceLayer.Actions
{
	/// <summary>An action offered on an entity, by its name.</summary>
	public class BaseActionType
	{
		public string Name { get; set; }
	}
}
