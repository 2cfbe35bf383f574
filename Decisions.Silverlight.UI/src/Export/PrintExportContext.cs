/*
 * Holds a folder id and a selected view name; only code in this assembly can create it, and the
 * values never change.
 */
namespace Decisions.Silverlight.UI.Export
{    
    public sealed class PrintExportContext
    {
        public string SelectedView { get; private set; }
        public string FolderId { get; private set; }

        internal PrintExportContext(string folderId, string selectedView)
        {      
            this.FolderId = folderId;            
            this.SelectedView = selectedView;
        }
    }
}
