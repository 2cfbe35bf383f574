namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>How the portal shows things to a user (the ContextDisplayType cookie holds its number).</summary>
    public enum DisplayType
    {
        Desktop,
        Mobile,
        Tablet,
        NoSLTablet,
        NoSILVERLIGHT,
        HTMLWithSLRuntimeForms
    }
}
