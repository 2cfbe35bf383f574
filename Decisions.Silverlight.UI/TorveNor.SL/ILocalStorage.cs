namespace TorveNor.SL
{
	/// <summary>The client's local (isolated) storage.</summary>
	public interface ILocalStorage
	{
	}
}
