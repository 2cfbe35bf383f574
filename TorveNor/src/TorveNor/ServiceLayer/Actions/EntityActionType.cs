namespace TorveNor.ServiceLayer.Actions
{
    public enum EntityActionType
    {
        All
    }
}
