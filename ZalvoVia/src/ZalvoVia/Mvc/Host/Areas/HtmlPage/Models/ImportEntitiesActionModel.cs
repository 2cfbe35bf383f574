/*
 * Carries an action execution model together with the files to import; the file list starts empty
 * and the action model starts null.
 */
using ZalvoVia.Mvc.Host.Models;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;
using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ImportEntitiesActionModel
    {
        public MvcExecuteActionModel ExecuteActionModel = null;
        public List<FileData> filesToImport = new List<FileData>();
    }
}
