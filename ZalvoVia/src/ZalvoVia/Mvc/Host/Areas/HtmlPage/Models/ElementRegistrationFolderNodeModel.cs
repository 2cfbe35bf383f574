/*
 * A tree node for a folder of element registrations, built on HtmlNodeModelBase around an
 * ElementRegistrationFolderTreeModel. The Types, Query and FolderFrom setters write through to the
 * wrapped model and also keep a local copy that the getters return, while CurrentFolderId and
 * Refresh forward straight to the model. FindNode searches this node and its already loaded
 * descendants breadth-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using System.Web.UI;
using TorveNor.Design.Properties.Attributes;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ElementRegistrationFolderNodeModel : HtmlNodeModelBase<ElementRegistrationFolderTreeModel>
    {
        private GetElementRegistrationFrom folderFrom;
        private ElementType[] types;
        private BaseElementRegistrationFilter query;
        
        /// <summary>
        /// The wrapped tree model is built from the same folder id; Label and FolderId are set only
        /// on the node.
        /// </summary>
        public ElementRegistrationFolderNodeModel(string folderID, string label, bool isParentLink, bool isRoot)
            : base(new ElementRegistrationFolderTreeModel(folderID, isParentLink, isRoot))
        {
            this.Label = label;
            this.FolderId = folderID;
        }

        /// <summary>
        /// Always creates a non-root node; Types and FolderFrom go through their property setters
        /// so the model receives them too.
        /// </summary>
        public ElementRegistrationFolderNodeModel(string folderID, string label, bool isParentLink, ElementType[] types, GetElementRegistrationFrom folderFrom)
            : this(folderID, label, isParentLink, false)
        {
            this.Types = types;
            this.FolderFrom = folderFrom;
        }

        /// <summary>
        /// Query is applied after Types and FolderFrom have been set by the chained constructor.
        /// </summary>
        public ElementRegistrationFolderNodeModel(string folderID, string label, bool isParentLink, ElementType[] types, GetElementRegistrationFrom folderFrom, BaseElementRegistrationFilter query)
            : this(folderID, label, isParentLink, types, folderFrom)
        {
            this.Query = query;
        }

        /// <summary>
        /// The getter returns the local copy, so a value written directly to Model.Types is not
        /// seen here.
        /// </summary>
        public ElementType[] Types
        {
            get
            {
                return this.types;
            }
            set
            {
                this.Model.Types = value;
                this.types = value;
            }
        }

        public BaseElementRegistrationFilter Query
        {
            get
            {
                return this.query;
            }
            set
            {
                this.Model.Query = value;
                this.query = value;
            }
        }
        public GetElementRegistrationFrom FolderFrom
        {
            get
            {
                return this.folderFrom;
            }
            set
            {
                this.Model.FolderFrom = value;
                this.folderFrom = value;
            }
        }


        /// <summary>
        /// Stored only on the node, apart from CurrentFolderId, which lives on the model.
        /// </summary>
        public string FolderId { get; set; }

        /// <summary>
        /// Reloading is left entirely to the model.
        /// </summary>
        public void Refresh()
        {
            this.Model.Refresh();
        }

        public string CurrentFolderId
        {
            get { return this.Model.CurrentFolderId; }
            set 
            {
                this.Model.CurrentFolderId = value;
            }
        }

        /// <summary>
        /// Find the first node (breadth-first order) that matches the filter
        /// </summary>
        /// <param name="filter">filter delegate which should evaluate to true for the matching node</param>
        /// <returns>The first node that matches the filter, otherwise if a match could not be found it could be null</returns>
        internal ElementRegistrationFolderNodeModel FindNode(Predicate<ElementRegistrationFolderNodeModel> filter)
        {
            Queue<ElementRegistrationFolderNodeModel> nodes2Traverse = new Queue<ElementRegistrationFolderNodeModel>();

            nodes2Traverse.Enqueue(this);
            while (nodes2Traverse.Count > 0)
            {
                var node = nodes2Traverse.Dequeue();
                if (filter(node)) return node;

                // Children of models that are not initialized are never visited, so the search
                // does not force loading and finds nothing below unloaded folders.
                if (node.Model.IsInitialized)
                {
                    // OfType keeps only nodes of this class; other node types and everything under
                    // them are skipped.
                    var children = node.Model.Nodes.OfType<ElementRegistrationFolderNodeModel>().ToArray();
                    if (children != null && children.Length > 0)
                        foreach (var child in children)
                            nodes2Traverse.Enqueue(child);
                }
            }
            // Reached only after every reachable node has failed the filter.
            return null;
        }
    }
}
