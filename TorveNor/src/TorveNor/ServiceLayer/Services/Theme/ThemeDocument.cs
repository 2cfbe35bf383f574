using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>An image a theme uses, by its document id.</summary>
    [ORMEntity("theme_document")]
    public class ThemeDocument : BaseORMEntity
    {
        [ORMPrimaryKeyField("document_id")]
        public string DocumentId { get; set; }

        [ORMField("data")]
        public byte[] Data { get; set; }
    }
}
