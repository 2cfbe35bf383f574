using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>One row of a report drawn in the cell template: its values by column ID, the entity its actions act on, its colors.</summary>
    [DataContract]
    public class ReportCellOutput
    {
        [DataMember] public DataPair[] CellData { get; set; }
        [DataMember] public EntityReportAction[] Actions { get; set; }
        [DataMember] public ReportColors RowColors { get; set; }
    }
}
