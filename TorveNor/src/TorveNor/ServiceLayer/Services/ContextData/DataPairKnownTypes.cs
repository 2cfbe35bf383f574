namespace TorveNor.ServiceLayer.Services.ContextData
{
    /// <summary>Known types of DataPair values; the client generators switch the dynamic ones off while they run.</summary>
    public static class DataPairKnownTypes
    {
        public static bool DisableDynamicKnownTypes { get; set; }
    }
}
