namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The phases of a boot, in the order an instance runs them. The first phase is spelt four ways
    /// by the steps (Business, BOOT, Boot, Pre); those names share one value.
    /// </summary>
    public enum InitializablePhase
    {
        Business,
        BOOT = Business,
        Boot = Business,
        Pre = Business,
        UPGRADEBOOT,
        BootInitialization,
        InitialStart,
        PreInit,
        PreService,
        Service,
        ServiceManagement,
        Backend,
        All,
        Middle,
        RunOnly,
        PostInitializablePhase,
        Communication,
        PostBootAndDatabase,
        PostAdministratorPasswordReset,
        Post,
        NonInitializablePhase
    }
}
