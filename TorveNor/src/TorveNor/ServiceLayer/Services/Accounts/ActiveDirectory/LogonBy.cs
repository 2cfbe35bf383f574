namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    /// <summary>What a directory user signs in with.</summary>
    public enum LogonBy
    {
        UserName,
        UserPrincipalName
    }
}
