using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>A field of a report's data source that can be shown as a column.</summary>
    [DataContract]
    public class ReportFieldInfo
    {
        [DataMember] public string FieldName { get; set; }
        [DataMember] public string DisplayName { get; set; }
        [DataMember] public TorveNor.Design.Flow.Mapping.DecisionsNativeType DecisionsType { get; set; }
        /// <summary>The field's type (full name).</summary>
        [DataMember] public string TypeName { get; set; }
    }
}
