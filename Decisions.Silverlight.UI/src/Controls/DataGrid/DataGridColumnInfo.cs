/*
 * Holds one grid column's settings: header title, binding path, display position, width, sort
 * order and whether it is grouped. Each one is a plain get/set pair with no validation and is
 * marked [WritableValue] on a class marked [Writable].
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Report;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    [Writable]
    public class DataGridColumnInfo
    {
        private string title;
        [WritableValue]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string bindingPath;
        [WritableValue]
        public string BindingPath
        {
            get { return bindingPath; }
            set { bindingPath = value; }
        }

        /// <summary>
        /// Any int is accepted as given. Nothing here checks it against the number of columns or
        /// keeps it unique among them.
        /// </summary>
        private int displayIndex;
        [WritableValue]
        public int DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }

        /// <summary>
        /// The width is stored as given, so zero, negative or NaN values pass through unchanged.
        /// </summary>
        private double width;
        [WritableValue]
        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        private SortOrder sortOrder;
        [WritableValue]
        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        private bool isGrouped;
        [WritableValue]
        public bool IsGrouped
        {
            get { return isGrouped; }
            set { isGrouped = value; }
        }
    }
}
