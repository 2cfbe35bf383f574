namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>Where an account's password is checked.</summary>
    public enum UserAuthenticationType
    {
        ActiveDirectory
    }
}
