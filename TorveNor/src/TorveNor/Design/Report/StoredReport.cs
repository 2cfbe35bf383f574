using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace TorveNor.Design.Report
{
    /// <summary>A report as stored: its name, folder, owner (empty when shared) and its definition written by the ObjectGraphSerializer.</summary>
    [ORMEntity("report")]
    public class StoredReport : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string ReportId { get; set; }

        [ORMField]
        public string ReportName { get; set; }

        [ORMField]
        public string FolderId { get; set; }

        [ORMField]
        public string Owner { get; set; }

        [ORMField]
        public byte[] Data { get; set; }

        public ReportDefinition Definition
        {
            get { return (ReportDefinition)ObjectGraphSerializer.Deserialize(Data, ReferenceUpdatePolicy.NeverUpdate); }
            set { Data = ObjectGraphSerializer.Serialize(value); }
        }

        /// <summary>Gives a new report its id and stores the report as its element (a Report element under its id, with its name and folder).</summary>
        public override void BeforeSave()
        {
            base.BeforeSave();
            if (string.IsNullOrEmpty(ReportId)) ReportId = System.Guid.NewGuid().ToString();
            ORM<ElementRegistration> elements = new ORM<ElementRegistration>();
            ElementRegistration element = elements.Fetch(ReportId) ?? new ElementRegistration { ComponentRegistrationId = ReportId, ElementType = ElementType.Report, ElementAttribute = new[] { ElementType.Report } };
            element.EntityName = ReportName;
            element.EntityFolderID = FolderId;
            elements.Store(element);
        }
    }
}
