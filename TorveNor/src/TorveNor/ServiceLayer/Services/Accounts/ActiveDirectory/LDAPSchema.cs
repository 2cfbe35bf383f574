namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    /// <summary>The directory's schema (as the registration's settings dialog posts it).</summary>
    public enum LDAPSchema
    {
        ActiveDirectory
    }
}
