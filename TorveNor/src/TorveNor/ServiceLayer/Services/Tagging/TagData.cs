namespace TorveNor.ServiceLayer.Services.Tagging
{
    /// <summary>A tag put on an entity, with its note.</summary>
    public class TagData
    {
        public string Tag { get; set; }
        public string TagNote { get; set; }
    }
}
