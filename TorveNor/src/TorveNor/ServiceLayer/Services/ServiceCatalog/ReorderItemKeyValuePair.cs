namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    /// <summary>A catalog item being moved, by its id (Key).</summary>
    public class ReorderItemKeyValuePair
    {
        public string Key { get; set; }
    }
}
