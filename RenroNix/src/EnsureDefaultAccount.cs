using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;

namespace RenroNix
{
    /// <summary>
    /// A new installation's first account: the administrator named by the settings' DefaultAccountEmailAddress
    /// (admin@localhost), password "admin" (ServerConfiguration.IsUsingDefaultCredentials tells while it is in
    /// use), with its home folder, the public root folder and the Administrators group.
    /// </summary>
    public class EnsureDefaultAccount : IBootInitializable
    {
        public const string DEFAULT_ACCOUNT_PASSWORD = "admin";

        public void Initialize()
        {
            string email = Settings.GetSettings().DefaultAccountEmailAddress;
            FolderService.Instance.EnsureFolder(SystemFolder.PublicFolder.ToString(), "Public", null);
            Folder home = FolderService.Instance.EnsureFolder(email + " HOME", email, null);
            AccountService.Instance.EnsureAccount(email, email, DEFAULT_ACCOUNT_PASSWORD, home.FolderID);
            if (!new ORM<Group>().Exists("ADMINISTRATORS GROUP"))
                new ORM<Group>().Store(new Group() { GroupId = "ADMINISTRATORS GROUP", EntityName = "Administrators" });
        }

        public int Ordinal => 2300;

        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.ControlInstance };

        public InitializablePhase Phase => InitializablePhase.Service;

        public string Name => "Ensure Default Account";
    }
}
