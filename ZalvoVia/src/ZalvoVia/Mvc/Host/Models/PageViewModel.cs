/*
 * Groups a header, a folder id, a page name and folder view data into one page model.
 */
using TorveNor.ServiceLayer.Services.Folder;

namespace ZalvoVia.Mvc.Host.Models {

  public class PageViewModel {
    public string Header { get; set; }
    public string FolderId { get; set; }
    public string PageName { get; set; }
    public FolderViewData ViewData { get; set; }
  }
}
