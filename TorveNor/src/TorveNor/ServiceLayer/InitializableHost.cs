namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The environment a boot step runs in. The callers spell the server's host instance (the Windows
    /// service "ServiceHostManager") four ways; those names share one value.
    /// </summary>
    public enum InitializableHost
    {
        ServerHost,
        ServiceHostManager = ServerHost,
        ServiceHost = ServerHost,
        WindowsService = ServerHost,
        ControlInstance,
        ServerUnmanaged,
        User,
        Agent,
        Application,
        ApplicationHost,
        BootInitializerInstanceHost,
        Console,
        ControlHost,
        Designer,
        DesktopInstance,
        HostApplication,
        Hosting,
        IIS,
        Instance,
        InstanceHost,
        InstanceService,
        MultiUserInstance,
        PortalApplication,
        Server,
        Service,
        TownHouse,
        WebApplication,
        WebHost,
        WebInstance
    }
}
