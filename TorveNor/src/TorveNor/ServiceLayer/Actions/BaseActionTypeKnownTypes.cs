namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>Known types of actions; the client generators switch the dynamic ones off while they run.</summary>
    public static class BaseActionTypeKnownTypes
    {
        public static bool DisableDynamicKnownTypes { get; set; }
    }
}
