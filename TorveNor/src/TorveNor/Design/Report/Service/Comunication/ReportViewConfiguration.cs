using System.Runtime.Serialization;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>
    /// How a report is viewed: its columns, the column IDs it sorts by (each column's SortingOrder
    /// gives the direction) and groups by, filter values by field, a text filter over every column,
    /// and paging.
    /// </summary>
    [Writable]
    [DataContract]
    public class ReportViewConfiguration
    {
        [WritableValue] [DataMember] public ReportColumnInfo[] Columns { get; set; }
        [WritableValue] [DataMember] public string[] Sorts { get; set; }
        [WritableValue] [DataMember] public string[] Groups { get; set; }
        [WritableValue] [DataMember] public DataPair[] FilterValues { get; set; }
        [WritableValue] [DataMember] public int? RowsPerPage { get; set; }
        [WritableValue] [DataMember] public bool? UsePaging { get; set; }
        [WritableValue] [DataMember] public bool? CanAddColumns { get; set; }
        [DataMember] public string TextFilter { get; set; }
        [DataMember] public string CultureName { get; set; }
    }
}
