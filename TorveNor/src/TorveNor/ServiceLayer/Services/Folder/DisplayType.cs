namespace TorveNor.ServiceLayer.Services.Folder
{
    public enum DisplayType
    {
        Silverlight,
        Html
    }
}
