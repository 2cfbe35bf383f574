namespace TorveNor.ServiceLayer.Services.Administration
{
    /// <summary>What an administrator of the portal may do with its users, groups and pages.</summary>
    public class PortalAdministratorModuleRight : AbstractModuleRights
    {
        public bool CanAddGroups { get; set; }
        public bool CanAddUsers { get; set; }
        public bool CanAssignModuleRights { get; set; }
        public bool CanAskForSessions { get; set; }
        public bool CanSetPasswords { get; set; }
        public bool CanDeleteUsers { get; set; }
        public bool CanDeleteGroups { get; set; }
        public bool CanManageDefaultPages { get; set; }
    }
}
