using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>One row of a report drawn in the cell template.</summary>
    [DataContract]
    public class ReportCellOutput
    {
    }
}
