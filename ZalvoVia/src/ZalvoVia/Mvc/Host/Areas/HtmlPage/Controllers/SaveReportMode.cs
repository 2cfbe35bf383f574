/*
 * Choices for saving a report: over itself, in a shared folder or as own copy.
 */
using TorveNor.ServiceLayer.Services.Folder;
using Newtonsoft.Json;
using ZalvoVia.Mvc.Host.Helpers;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public enum SaveReportMode
    {
        OverrideCurrentReport,
        SaveAsInSharedFolder,
        SaveAsMyCopy
    }
}
