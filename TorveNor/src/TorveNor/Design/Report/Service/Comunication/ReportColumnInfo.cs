using System.Runtime.Serialization;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>
    /// A column of a report: ID names it in the configuration's sorts and groups, FieldName is the
    /// entity's property it shows (ObjectContextID the same for the client); SortingOrder is the
    /// direction of its sort.
    /// </summary>
    [Writable]
    [DataContract]
    public class ReportColumnInfo
    {
        [WritableValue] [DataMember] public string ID { get; set; }
        [WritableValue] [DataMember] public string FieldName { get; set; }
        [WritableValue] [DataMember] public string Title { get; set; }
        [WritableValue] [DataMember] public double Width { get; set; }
        [WritableValue] [DataMember] public bool IsVisible { get; set; }
        [WritableValue] [DataMember] public bool IsHidden { get; set; }
        [WritableValue] [DataMember] public bool AllowGroup { get; set; }
        [WritableValue] [DataMember] public bool AllowSort { get; set; }
        [WritableValue] [DataMember] public bool AllowFilter { get; set; }
        [WritableValue] [DataMember] public bool IsRichText { get; set; }
        [WritableValue] [DataMember] public string FullTypeName { get; set; }
        [WritableValue] [DataMember] public SortOrder SortingOrder { get; set; }
        [WritableValue] [DataMember] public TorveNor.Utilities.Data.DateTimeFormat DateTimeFormat { get; set; }
        [WritableValue] [DataMember] public TextAlignment Alignment { get; set; }
        [WritableValue] [DataMember] public TextWrapping Wrapping { get; set; }
        /// <summary>The client grid's filter on the column.</summary>
        [WritableValue] [DataMember] public string FilterText { get; set; }
        /// <summary>A number column's format; with OnlySpecified its decimals and group separator apply.</summary>
        [WritableValue] [DataMember] public TorveNor.Utilities.Data.NumberFormat NumberFormat { get; set; }
        [WritableValue] [DataMember] public TorveNor.Utilities.Data.NumberFormatOptions FormatOptions { get; set; }
        [WritableValue] [DataMember] public int Decimals { get; set; }
        [WritableValue] [DataMember] public string NumberGroupSeparator { get; set; }
        /// <summary>A date column's .NET custom format, as "{0:...}".</summary>
        [WritableValue] [DataMember] public string StringFormat { get; set; }

        /// <summary>The column's name in the rows' data (its ID).</summary>
        public string ColumnName
        {
            get { return ID; }
            set { ID = value; }
        }

        [DataMember]
        public string ObjectContextID
        {
            get { return FieldName; }
            set { FieldName = value; }
        }
    }
}
