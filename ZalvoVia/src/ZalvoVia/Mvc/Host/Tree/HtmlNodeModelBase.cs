/*
 * Base for HTML tree nodes that wrap a tree model of type TModel. The model given at construction
 * is kept for the node's whole life and also serves as the node's Children. Label and
 * NodeIconStyleKey can only be set by subclasses. Styles and theme keys default to null or empty
 * and IsSelectable to true, and subclasses override them as needed.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using ZalvoVia.Mvc.Host.Models.Tree;

namespace ZalvoVia.Mvc.Host.Tree
{
    public abstract class HtmlNodeModelBase<TModel> : IHtmlNodeModel where TModel : IHtmlTreeModel
    {
        private TModel model;
        private string label;
        private string imageUri;
        private string nodeIconStyleKey;
        private IHtmlNodeModel parentNode;

        /// <summary>
        /// There is no setter for the model, so it cannot be swapped after construction.
        /// </summary>
        protected HtmlNodeModelBase(TModel model)
        {
            this.model = model;
        }

        public TModel Model
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.model;
            }
        }

        public virtual string Label
        {
            get
            {
                return this.label;
            }
            protected set
            {
                if (this.label == value) return;
                this.label = value;
            }
        }

        public virtual string ImageURI
        {
            get
            {
                return this.imageUri;
            }
            set
            {
                if (this.imageUri == value) return;
                this.imageUri = value;
            }
        }

        /// <summary>
        /// This class never sets ParentNode itself; whatever builds the tree has to assign it.
        /// </summary>
        public virtual IHtmlNodeModel ParentNode
        {
            get
            {
                return this.parentNode;
            }
            set
            {
                this.parentNode = value;
            }
        }

        /// <summary>
        /// Returns the same object as Model, typed as IHtmlTreeModel, so a node's children are
        /// whatever its tree model holds.
        /// </summary>
        public IHtmlTreeModel Children
        {
            get
            {
                return this.model;
            }
        }

        /// <summary>
        /// Null unless a subclass overrides it; LeafStyle below works the same way.
        /// </summary>
        public virtual System.Web.UI.WebControls.Style Style
        {
            get
            {
                return null;
            }
        }

        public virtual System.Web.UI.WebControls.Style LeafStyle
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Empty unless a subclass overrides it, as is LeafStyleThemeKey.
        /// </summary>
        public virtual string StyleThemeKey
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string LeafStyleThemeKey
        {
            get
            {
                return string.Empty;
            }
        }


        public virtual string NodeIconStyleKey
        {
            get
            {
                return this.nodeIconStyleKey;
            }
            protected set
            {
                if (this.nodeIconStyleKey != value)
                {
                    this.nodeIconStyleKey = value;
                }
            }
        }

        /// <summary>
        /// Every node can be selected unless a subclass overrides this.
        /// </summary>
        public virtual bool IsSelectable
        {
            get { return true; }
        }

    }
}
