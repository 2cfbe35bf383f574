namespace TorveNor.ServiceLayer.Services.Accounts
{
	/// <summary>The signed-in user's account.</summary>
	public class Account
	{
	}
}
