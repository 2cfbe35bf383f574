/*
 * One node of a folder tree for display, holding its folder, path, labels and index, with
 * SubFolders nesting child nodes of the same type.
 */
using System.Collections.Generic;
using TorveNor.ServiceLayer.Services.Folder;

namespace ZalvoVia.Mvc.Host.Models
{
    public class FolderForTreeViewModel
    {
        public FolderForTree FolderForTree { get; set; }
        public string Path { get; set; }
        public WellKnownFolder WellKnownFolder { get; set; }
        public IEnumerable<FolderForTreeViewModel> SubFolders { get; set; }
        public int Index { get; set; }
        public string Label { get; set; }
        public string CustomLabel { get; set; }
        public string SessionID { get; set; }
    }
}
