namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>The kinds of entity actions; callers spell some two ways, which share one value.</summary>
    public enum EntityActionType
    {
        All,
        Button,
        ContextEntityAction,
        DELETE,
        DesignHere,
        Execute,
        FILE,
        FORM,
        Form = FORM,
        Global_Form,
        INVITE,
        Menu,
        Navigation,
        NavigationAction,
        QUEUE,
        ReportMenu,
        RunData,
        SaveData,
        Select
    }
}
