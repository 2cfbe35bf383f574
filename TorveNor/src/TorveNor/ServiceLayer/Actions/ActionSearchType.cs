namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>How a folder-actions part finds its actions: by category, one action, by name, or several.</summary>
    public enum ActionSearchType
    {
        Category,
        Action,
        ByActionName,
        MultipleSearch
    }
}
