using System;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A version the database was set up or upgraded with, and the identity given to the database.
    /// </summary>
    [ORMEntity]
    public class DecisionsVersionStorage : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField]
        public string VersionLabel { get; set; }

        [ORMField]
        public DateTime VersionDate { get; set; }

        [ORMField]
        public string DBSettingsId { get; set; }

        [ORMField(typeof(TextFieldConverter))]
        public string UpgradeIssue { get; set; }

        [ORMField]
        public string ResolvedBy { get; set; }
    }
}
