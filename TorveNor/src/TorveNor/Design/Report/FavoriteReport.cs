using TorveNor.Data.ORMapper;

namespace TorveNor.Design.Report
{
    /// <summary>A report a user marked as a favorite.</summary>
    [ORMEntity("favorite_report")]
    public class FavoriteReport : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField]
        public string UserName { get; set; }

        [ORMField]
        public string ReportId { get; set; }
    }
}
