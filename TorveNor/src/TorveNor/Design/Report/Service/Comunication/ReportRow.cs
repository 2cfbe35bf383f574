using System.Runtime.Serialization;
using TorveNor.Design.Report;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>One row of a report's result: its values by column ID, the stored entity's id and text.</summary>
    [DataContract]
    public class ReportRow
    {
        [DataMember]
        public DataPair[] Data { get; set; }

        [DataMember]
        public string EntityId { get; set; }

        [DataMember]
        public EntityReportAction[] EntityActions { get; set; }

        [DataMember]
        public string PreviewText { get; set; }
    }
}
