namespace TorveNor.ServiceLayer.Actions
{
	/// <summary>Which actions of an entity are asked for.</summary>
	public enum EntityActionType
	{
		All
	}
}
