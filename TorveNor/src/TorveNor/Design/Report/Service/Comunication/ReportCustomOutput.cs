using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.Report;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>One text output of a report with the values of its group and its row colours.</summary>
    [DataContract]
    public class ReportCustomOutput
    {
        [DataMember] public DataPair[] GroupData { get; set; }
        [DataMember] public ReportColors RowColors { get; set; }
    }
}
