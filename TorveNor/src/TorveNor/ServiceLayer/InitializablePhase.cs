namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The phases of a boot, in the order an instance runs them; within a phase the steps run by ordinal.
    /// The steps name the boot phase many ways (their ordinals form one sequence across these names:
    /// 200 EnforceDBExists, 400 StartControlInstance, 1100 UnpackModules, 1600 ImportModules, 2100 ImportPendingObject,
    /// 2200 ProcessImportedObjects...), so those names share one value.
    /// </summary>
    public enum InitializablePhase
    {
        Business,
        BOOT = Business,
        Boot = Business,
        Pre = Business,
        UPGRADEBOOT = Business,
        BootInitialization = Business,
        InitialStart = Business,
        PreInit = Business,
        PreService = Business,
        Service = Business,
        Backend = Business,
        All = Business,
        Middle = Business,
        RunOnly = Business,
        ServiceManagement,
        Communication,
        PostBootAndDatabase,
        PostAdministratorPasswordReset,
        PostInitializablePhase,
        Post,
        NonInitializablePhase
    }
}
