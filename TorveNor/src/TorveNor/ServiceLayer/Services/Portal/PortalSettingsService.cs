namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>
    /// Hands out the portal's settings. They are stored through the ORM, which is not yet in this
    /// build: until then the instance keeps one PortalSettings with its defaults.
    /// </summary>
    public class PortalSettingsService
    {
        public static readonly PortalSettingsService Instance = new PortalSettingsService();

        private readonly PortalSettings settings = new PortalSettings();

        public PortalSettings GetPortalSettings() { return settings; }

        public bool CanRegisterUsers() { return GetPortalSettings().CanRegisterUsers; }

        public bool ShowRememberMe() { return GetPortalSettings().ShowRememberMe; }

        public string GetTitle() { return GetPortalSettings().Title; }
    }
}
