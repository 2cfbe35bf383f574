namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>The kind of user an account is.</summary>
    public enum AccountType
    {
        Normal
    }
}
