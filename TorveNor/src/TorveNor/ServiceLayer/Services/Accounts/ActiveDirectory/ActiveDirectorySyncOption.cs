namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    /// <summary>What a directory synchronisation imports besides its users.</summary>
    public enum ActiveDirectorySyncOption
    {
        Groups,
        ImportOrganizationalUnits
    }
}
