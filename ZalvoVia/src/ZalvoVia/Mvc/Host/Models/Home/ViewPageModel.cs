/*
 * Page reference whose getters never return blank: a blank folder or page id reads as "null" and a
 * blank label reads as "[no label]".
 */
namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class ViewPageModel
    {
        private string folderId;
        private string pageId;
        private string label;

        public string FolderId
        {
            get
            {
                return (string.IsNullOrWhiteSpace(folderId) ? "null" : folderId);
            }
            set
            {
                folderId = value;
            }
        }

        public string PageName
        {
            get
            {
                return (string.IsNullOrWhiteSpace(pageId) ? "null" : pageId);
            }
            set
            {
                pageId = value;

            }
        }

        public string Label
        {
            get
            {
                return (string.IsNullOrWhiteSpace(label) ? "[no label]" : label);
            }
            set
            {
                label = value;
            }
        }

        /// <summary>
        /// Joins the three parts with "|~|". For example, folder "f1", a blank page id and label
        /// "Home" give "f1|~|null|~|Home"; DesignerHeaderModel then joins several such values with
        /// ":~:".
        /// </summary>
        public string GetValue()
        {
            return $"{FolderId}|~|{PageName}|~|{Label}";
        }
    }
}
