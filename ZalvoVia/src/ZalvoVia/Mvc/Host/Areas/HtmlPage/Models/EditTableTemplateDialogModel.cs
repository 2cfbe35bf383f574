/*
 * Carries the settings the table template edit dialog is built from: the template being edited, a
 * data loader and an image loader for merge fields, the OK and Cancel click handler strings, the
 * title and the window size. Every property except WindowId is a plain read-write wrapper over a
 * field with no checks, so reference values that are never set stay null.
 */
using System.Drawing;
using System.Web;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using TorveNor.Design.Flow.Mapping;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using TorveNor.ServiceLayer;
using Newtonsoft.Json;
using System.Web.Script.Serialization;

using TorveNor.ServiceLayer.Services.ServiceInformation;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.Flow;
using TorveNor;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Holds the settings for the table template edit dialog. The window opens at 640 by 500 unless
    /// the caller changes it.
    /// </summary>
    public class EditTableTemplateDialogModel
    {
        public EditTableTemplateDialogModel()
        {
            DefaultWindowSize = new Size(640, 500);
        }
        /// <summary>
        /// Size is a struct, so changing Width or Height on the value returned by DefaultWindowSize
        /// alters only a copy; assign a new Size to resize the window.
        /// </summary>
        Size defaultWindowControlSize;
        public Size DefaultWindowSize{
            get { return defaultWindowControlSize; }
            set { defaultWindowControlSize = value; }
        }

        TableTemplate tableTemplate;
        public TableTemplate TableTemplate
        {
            get { return tableTemplate; }
            set { tableTemplate = value; }
        }

        IMergeDataLoader dataLoader;
        public IMergeDataLoader DataLoader
        {
            get { return dataLoader; }
            set { dataLoader = value; }
        }

        /// <summary>
        /// Kept apart from DataLoader, so the two may be different loaders, and either one may be
        /// left null.
        /// </summary>
        IMergeDataLoader imagesDataLoader;
        public IMergeDataLoader ImagesDataLoader{
            get { return imagesDataLoader; }
            set { imagesDataLoader = value; }
        }


        string onOkButtonClick;
        public string OnOkButtonClick
        {
            get { return onOkButtonClick; }
            set { onOkButtonClick = value; }
        }

        string onCancelButtonClick;
        public string OnCancelButtonClick
        {
            get { return onCancelButtonClick; }
            set { onCancelButtonClick = value; }
        }


        /// <summary>
        /// A fixed id, so only one such dialog can be told apart at a time in the page.
        /// </summary>
        public string WindowId{
            get
            {
                return "EditTableTemplateDialog";
            }
        }

        string windowTitle;
        public string WindowTitle
        {
            get { return windowTitle; }
            set { windowTitle = value; }
        }
    }
}
