using System.Collections.Generic;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Page
{
    /// <summary>What a print export runs against: the folder of the page and, per component id, the page's runtime data.</summary>
    public class PrintExportContext
    {
        public PrintExportContext()
        {
        }

        /// <summary>For the view of a report selected to print (e.g. "[Matrix]").</summary>
        public PrintExportContext(string folderId, string selectedView)
        {
            FolderId = folderId;
            SelectedView = selectedView;
        }

        public string SelectedView { get; set; }
        public string FolderId { get; set; }
        public Dictionary<string, DataPair[]> RuntimeData { get; set; }
    }
}
