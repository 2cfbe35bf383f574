namespace TorveNor.ServiceLayer
{
    public enum ServerType
    {
        Single,
        Multi
    }
}
