namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The environment a boot step runs in. The callers spell the server's host instance (the Windows
    /// service "ServiceHostManager") five ways; those names share one value. The control instance is the one
    /// serving the portal: the steps name it Instance and Designer.
    /// </summary>
    public enum InitializableHost
    {
        ServerHost,
        ServiceHostManager = ServerHost,
        ServiceHost = ServerHost,
        WindowsService = ServerHost,
        Server = ServerHost,
        ControlInstance,
        Instance = ControlInstance,
        Designer = ControlInstance,
        ServerUnmanaged,
        User,
        Agent,
        Application,
        ApplicationHost,
        BootInitializerInstanceHost,
        Console,
        ControlHost,
        DesktopInstance,
        HostApplication,
        Hosting,
        IIS,
        InstanceHost,
        InstanceService,
        MultiUserInstance,
        PortalApplication,
        Service,
        TownHouse,
        WebApplication,
        WebHost,
        WebInstance
    }
}
