namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    /// <summary>The directory sign-in settings; AutoSignIn comes from the settings file.</summary>
    public class ActiveDirectorySettings
    {
        public bool AutoSignIn { get; set; }

        public static ActiveDirectorySettings GetSettings()
        {
            return new ActiveDirectorySettings { AutoSignIn = Settings.GetSettings().AutoSignIn };
        }
    }
}
