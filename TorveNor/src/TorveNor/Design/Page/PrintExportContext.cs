using System.Collections.Generic;

namespace TorveNor.Design.Page
{
    /// <summary>What a print export runs against: the folder of the page and the page's runtime data.</summary>
    public class PrintExportContext
    {
        public string FolderId { get; set; }
        public IDictionary<string, object> RuntimeData { get; set; }
    }
}
