namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// The kinds of file the service fetcher serves and a module installs. The callers spell two of them two ways
    /// (SilverlightLibrary/SilverLightLibrary, WebPageFiles/WebPagesFile); those names share one value.
    /// </summary>
    public enum InstallType
    {
        Service,
        WebLibrary,
        CliLibrary,
        SilverlightLibrary,
        SilverLightLibrary = SilverlightLibrary,
        WebPageFiles,
        WebPagesFile = WebPageFiles,
        AgentLibrary,
        CoreDotNetDll,
        CoreSilverlightDll
    }
}
