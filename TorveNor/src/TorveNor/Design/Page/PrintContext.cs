using System.Collections.Generic;
using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Page
{
    /// <summary>
    /// What the portal asks to print: a report view (ReportContextId, in its SelectedView such as
    /// "[Matrix]") or a page (RegistrationId, with its runtime data), in a folder, as ExportType.
    /// </summary>
    [DataContract]
    public class PrintContext
    {
        [DataMember] public string FolderId { get; set; }
        [DataMember] public PrintContextType ExportType { get; set; }
        [DataMember] public string ReportContextId { get; set; }
        [DataMember] public string SelectedView { get; set; }
        [DataMember] public string RegistrationId { get; set; }
        [DataMember] public Dictionary<string, DataPair[]> RuntimeData { get; set; }
        [DataMember] public string TemplateId { get; set; }
        [DataMember] public PDFPageSize? PageSize { get; set; }
        [DataMember] public PDFPageOrientation? PageOrientation { get; set; }
    }
}
