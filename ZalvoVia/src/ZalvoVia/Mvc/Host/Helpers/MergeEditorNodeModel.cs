using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor;
using TorveNor.Design.DataStructure;
using System;


namespace ZalvoVia.Mvc.Host.Helpers
{
    public class MergeEditorNodeModel : HtmlNodeModelBase<MergeEditorDataTreeModel>
    {
        #region Private Members

        private string fullLabel;

        private IMergeDataLoader dataLoader;
        private MergeEditorNodeType nodeType;

        /// <summary>
        /// Name of the field this node is displaying, this is the
        /// db field name when the NodeType is Data.
        /// </summary>
        private string dataField;

        #endregion Private Members


        #region C'stor

        /// <summary>
        /// C'stor for a MergeEditorNodeModel.
        /// </summary>
        /// <param name="loader">Loader with which to load data.</param>
        /// <param name="path">Database or datastructure field name.</param>
        /// <param name="nodeType">Node type.</param>
        public MergeEditorNodeModel(IMergeDataLoader loader, string path, MergeEditorNodeType nodeType)
            : base(new MergeEditorDataTreeModel(loader, path, nodeType))
        {
            this.DataLoader = loader;
            this.NodeType = nodeType;
            this.DataField = path;

            // The root node has an empty path and keeps the base label.
            if (!String.IsNullOrWhiteSpace(path))
            {
                string label = this.DataLoader.GetLabel(path);
                if (!string.IsNullOrWhiteSpace(label))
                    this.Label = label;
                else
                {
                    // Uses the text after the last dot, for example "Employee.FirstName" gives
                    // "FirstName"; with no dot LastIndexOf gives -1, so the whole path is used.
                    string lastSegmentOfPath = path.Substring(Math.Max(0, path.LastIndexOf('.') + 1));
                    this.Label = StringUtils.CleanupString(lastSegmentOfPath);
                }
            }
        }

        #endregion // C'stor


        #region Public Properties And Methods

        /// <summary>
        /// The data loader with which to load data for NodeType = Data or Category.
        /// </summary>
        public IMergeDataLoader DataLoader
        {
            get { return this.dataLoader; }
            private set { this.dataLoader = value; }
        }

        /// <summary>
        /// Node type.
        /// </summary>
        public MergeEditorNodeType NodeType
        {
            get { return this.nodeType; }
            private set { this.nodeType = value; }
        }

        /// <summary>
        /// Database field name.
        /// </summary>
        public string DataField
        {
            get { return this.dataField; }
            private set { this.dataField = value; }
        }

        /// <summary>
        /// Checks to see if the node with the given name is in this node's subtree.
        /// </summary>
        /// <param name="name">Name of the node to search for.</param>
        /// <param name="nodeType">To be set to the searched for node's, if it is found.</param>
        /// <returns>True if and only if the searched for node is found.</returns>
        public bool ContainsNodeWithName(string name, out MergeEditorNodeType nodeType)
        {
            // Compares with ordinal case-sensitive equality against the full path.
            if(string.Equals(this.DataField, name))
            {
                nodeType = this.NodeType;

                return true;
            }

            var childrenNode = this.Children as MergeEditorDataTreeModel;

            // Searches only children already loaded, so nodes that have not been expanded are not
            // found.
            if(childrenNode.Nodes != null && childrenNode.Nodes.Length > 0)
            {
                foreach(IHtmlNodeModel nh in childrenNode.Nodes)
                {
                    var mergeChild = nh as MergeEditorNodeModel;

                    if(mergeChild != null)
                    {
                        if(mergeChild.ContainsNodeWithName(name, out nodeType))
                        {
                            return true;
                        }
                    }
                }
            }

            // Category is only a filler for the out value when nothing matched.
            nodeType = MergeEditorNodeType.Category;

            return false;
        }


        /// <summary>
        /// Full label which corresponds to backend categories.
        /// For example, Category.Employee.First Name.
        /// </summary>
        public string FullLabel
        {
            get
            {
                // Computed once; later label changes do not update it unless it is reset through
                // the setter.
                return (this.fullLabel ?? (this.fullLabel = GetFullLabel()));
            }
            set
            {
                this.fullLabel = value;
            }
        }


        private string GetFullLabel()
        {
            string category, field;
            if (TextMergeVariableTreeHelper.TryToGetCategoryAndField(DataField, out category, out field))
            {
                // A category is put before the label only when the path splits into a category and
                // a field.
                if (!string.IsNullOrEmpty(category))
                    return category + "." + this.Label;
            }
            return this.Label;
        }


        #endregion // Public Properties And Methods

    }


    /// <summary>
    /// Represents the root node in the wire up text merge tree.
    /// </summary>
    public class RootMergeEditorNodeModel : MergeEditorNodeModel
    {
        public RootMergeEditorNodeModel(IMergeDataLoader loader) : base(loader, string.Empty, MergeEditorNodeType.Category)
        {
        }
    }


}
