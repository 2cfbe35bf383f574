using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>The rows of one page of a report, its columns, and how many rows the whole report has.</summary>
    [DataContract]
    public class ReportViewResult
    {
        [DataMember]
        public ReportColumnInfo[] Columns { get; set; }

        [DataMember]
        public ReportRow[] Rows { get; set; }

        [DataMember]
        public int RowCount { get; set; }

        [DataMember]
        public ReportCells ReportCells { get; set; }

        [DataMember]
        public ReportTextOutput[] TextOutput { get; set; }

        [DataMember]
        public ReportTextOutput[] BlurbOutput { get; set; }
    }
}
