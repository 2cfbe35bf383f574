/*
 * Shows a tree of tag categories and tags fetched from the tagging service, and adds a clicked tag
 * to the owning CompactTagsView. When the template is applied, it builds one RootNodeModel from
 * Owner.EntityTypeName, so Owner must be set first. It then wires the tree's events and waits for
 * the root model to finish loading. The root's AsyncTreeModel runs the loader off the UI thread,
 * then builds NodeModel instances on the UI thread through SilverDispatcher.Send and raises
 * Initialized. A click on a tag node adds that tag to Owner unless Owner already lists its label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Decisions.Silverlight.UI.Controls.Timber;
using Decisions.Silverlight.UI.Tree;
using Decisions.Silverlight.UI.Themes;
using TorveNor.SL;
using TorveNor.ServiceLayer.Services.Tagging;

namespace Decisions.Silverlight.UI.Controls
{
    public class TagSelectorDialog : ContentControl
    {
        #region Fields
        /// <summary>
        /// The PART_Tree template part, or null when the template lacks one; every tree handler
        /// checks or dereferences it.
        /// </summary>
        SilverTree tree;
        /// <summary>
        /// Created once by EnsureModel and kept across template re-applications, so a new tree part
        /// reuses the already loaded data.
        /// </summary>
        RootNodeModel rootNodeModel;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Owner.
        /// </summary>
        public CompactTagsView Owner { get; set; }

        #endregion

        #region Methods

        #region Overrides
        /// <summary>
        /// When a template is applied again, the old tree part is detached before the new part is
        /// looked up. If the new template has no PART_Tree, the field stays null and no handlers
        /// are attached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // ResetTree has to run on the old part before the field is overwritten, because
            // afterwards nothing refers to the old tree to remove its handlers.
            if (tree != null)
                ResetTree();

            tree = (SilverTree)GetTemplateChild("PART_Tree");
            if (tree != null)
                InitializeTree();
        }
        #endregion
        #region Events

        private void InitializeTree()
        {
            EnsureModel();

            // If the data is already there, selection waits only for the tree's Loaded event.
            // Otherwise Initialized is awaited first, and OnTreeModelInitialized then hooks
            // Loaded.
            if (rootNodeModel.Model.IsInitialized)
                tree.Loaded += OnTreeLoaded;
            else
                rootNodeModel.Model.Initialized += OnTreeModelInitialized;

            tree.RootModelNode = rootNodeModel;
            tree.SelectedNodeChanged += OnTreeSelectionChanged;
            tree.DoubleClicked += OnTreeDoubleClick;
            tree.NodeClicked += OnTreeNodeClicked;
            tree.KeyUp += OnTreeKeyUp;
        }


        #region Tree

        /// <summary>
        /// Dereferences Owner, so it throws when Owner is null; the null check makes every later
        /// call reuse the first model.
        /// </summary>
        internal void EnsureModel()
        {
            if (rootNodeModel == null)
            {
                rootNodeModel = new RootNodeModel(true, Owner.EntityTypeName);
            }
        }

        /// <summary>
        /// The handler removes itself because the IsInitialized setter raises Initialized on every
        /// assignment, and each extra call would subscribe OnTreeLoaded again.
        /// </summary>
        void OnTreeModelInitialized(object sender, EventArgs e)
        {
            if (sender is ISilverTreeAsyncModel)
                ((ISilverTreeAsyncModel)sender).Initialized -= OnTreeModelInitialized;

            tree.Loaded += OnTreeLoaded;
        }

        /// <summary>
        /// A one-shot handler: it unsubscribes at once, so later Loaded events do not reselect.
        /// </summary>
        void OnTreeLoaded(object sender, RoutedEventArgs e)
        {
            tree.Loaded -= OnTreeLoaded;
            EnsureSelection();
        }

        #endregion

        #region Selection

        bool IsCurrentNode(ISilverNodeModel node)
        {
            return false;
        }

        /// <summary>
        /// Returns quietly until the model, its data and the tree part all exist and a matching
        /// node is found.
        /// </summary>
        internal void EnsureSelection()
        {
            if (rootNodeModel == null) return;
            if (!rootNodeModel.Model.IsInitialized) return;

            if (tree == null) return;
            var currentNode = tree.FindNode(IsCurrentNode);
            if (currentNode == null)return;

            tree.SelectedNode = currentNode;
            // Walks upward while the parent is collapsed, expanding each one. For A (collapsed) >
            // B (collapsed) > C: B is expanded, then A, then the walk stops at A's null parent. It
            // also stops at the first parent that is already expanded.
            while(currentNode.ParentNode != null && !currentNode.ParentNode.Expanded)
            {
                currentNode = currentNode.ParentNode;
                currentNode.Expanded = true;
            }

            // Runs after the ancestors are expanded.
            tree.ScrollNodeIntoView(tree.SelectedNode);
        }

        #endregion

        /// <summary>
        /// Resets the tree to prepare to be used again with a new RootModelNode.
        /// </summary>
        void ResetTree()
        {
            // remove event handler before null-ing out root, otherwise we get a bunch of calls when selection toggles
            // so we get around by removing event handler then setting root to null
            // then we can re-set the root node later, because we don't handle the case of re-using a tree 
            // with a different backing data structure in this control
            tree.DoubleClicked -= OnTreeDoubleClick;
            tree.NodeClicked -= OnTreeNodeClicked;
            tree.KeyUp -= OnTreeKeyUp;
            tree.SelectedNodeChanged -= OnTreeSelectionChanged;
            tree.RootModelNode = null;
        }

        /// <summary>
        /// A double click on a non-tag node with a selection toggles its expansion; a tag node is
        /// left to OnTreeNodeClicked.
        /// </summary>
        void OnTreeDoubleClick(object sender, EventArgs e)
        {
            if (!IsAValidNodeSelected(tree) && tree.SelectedNode != null)
            {
                tree.SelectedNode.Expanded = !tree.SelectedNode.Expanded;
            }
        }

        void OnTreeNodeClicked(object sender, SilverTreeNodeEventArgs args)
        {
            if (!IsAValidNodeSelected(tree))
                return;

            var node = tree.SelectedNode.NodeData;
            if (node == null)
                return;

            // The cast assumes every node in this tree is a NodeModel, which FillTree and
            // AddChildren guarantee for the data they build.
            var nodeModel = (NodeModel)node;
            // When the label is already among Owner's tags, nothing happens, and the drop-down
            // stays open.
            if(!Owner.GetCurrentTags().Contains(nodeModel.Label))
            {
                Owner.AddTag(nodeModel.Id, nodeModel.Label);
                Owner.Focus();
                Owner.CloseDropDown();
            }
        }

        void OnTreeKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Handled) return;
        }

        void OnTreeSelectionChanged(object sender, SilverTreeNodeEventArgs args)
        {
            if (!IsAValidNodeSelected(tree))
                return;
        }

        /// <summary>
        /// Returns false when there is no selection or no node data, or when the node's
        /// asynchronous children have not finished loading; otherwise it returns whether the node
        /// is a tag.
        /// </summary>
        bool IsAValidNodeSelected(SilverTree tree)
        {
            if (tree.SelectedNode == null)
                return false;

            if (tree.SelectedNode.NodeData == null)
                return false;
            var node = tree.SelectedNode.NodeData;
            if (node == null)
                return false;

            if (node.Children != null && node.Children is ISilverTreeAsyncModel)
            {
                var asyncModel = node.Children as ISilverTreeAsyncModel;
                if (!asyncModel.IsInitialized)
                    return false;
            }

            return ((NodeModel)node).IsTag;
        }



        #endregion
        #endregion

        #region Tree Model
        /// <summary>
        /// Nodes returns a new array on each read, so callers cannot change the list. AddNode
        /// raises no event and is used while building. The Internal methods raise NodeAdded or
        /// NodeRemoved with the node's index.
        /// </summary>
        public class TreeModel : ISilverTreeModel
        {
            public ISilverNodeModel[] Nodes { get { return nodes.ToArray(); } }
            protected List<ISilverNodeModel> nodes = new List<ISilverNodeModel>();

            public void AddNode(ISilverNodeModel node)
            {
                nodes.Add(node);
            }

            internal void InternalAddNode(ISilverNodeModel node)
            {
                nodes.Add(node);
                if (NodeAdded != null)
                    NodeAdded(this, new SilverTreeModelEventArgs(node, nodes.Count - 1));
            }

            internal void InternalRemoveNodeAt(int index)
            {
                // An out-of-range index is ignored. For example, with 3 nodes, index 3 or -1
                // returns without removing anything or raising an event.
                if (index < 0 || index > nodes.Count - 1) return;

                var node = nodes[index];
                nodes.RemoveAt(index);

                if (NodeRemoved != null)
                    NodeRemoved(this, new SilverTreeModelEventArgs(node, index));
            }

            public event SilverTreeModelEventHandler NodeAdded;
            public event SilverTreeModelEventHandler NodeRemoved;
        }

        /// <summary>
        /// A node list filled from Loader on demand; Element marks a non-root model, and FillTree
        /// uses it to pick how child nodes are built.
        /// </summary>
        class AsyncTreeModel : TreeModel, ISilverTreeAsyncModel
        {
            bool isInitialized;
            TagForTree[] treeData;

            internal Func<TagForTree[]> Loader;

            #region Public

            public bool IsBusy { get; private set; }
            internal TagForTree Element { get; set; }
            internal string OwnerEntityTypeName { get; set; }
            /// <summary>
            /// The order of checks matters: an already-initialized model does nothing. A model
            /// without a Loader, like each child model NodeModel creates, becomes initialized at
            /// once. A model that is loading is not started again.
            /// </summary>
            public void Initialize()
            {
                if (IsInitialized)
                    return;

                if (Loader == null)         // no loader provided, no extra nodes to load
                {
                    IsInitialized = true;
                    return;
                }

                if (IsBusy)
                    return;

                // Uses the shared thread pool with OnLoadCompleted as its completion callback when
                // one exists. Otherwise it starts a thread running InitializeAsync, which produces
                // the same completion arguments by hand.
                var threadPool = Decisions.Silverlight.UI.LocalServices.LocalServicesHelper.ThreadPool;
                if (threadPool != null)
                {
                    threadPool.RunAsync(Load, OnLoadCompleted);
                }
                else
                {
                    SilverDispatcher.StartThread(InitializeAsync);
                }
            }

            #region Events

            public event EventHandler Initialized;
            public event EventHandler<SilverTreeAsyncModelErrorArgs> InitializeError;

            #endregion

            #region Properties

            /// <summary>
            /// The setter raises Initialized on every assignment, even when the value is unchanged
            /// or false.
            /// </summary>
            public bool IsInitialized
            {
                get { return isInitialized; }
                set
                {
                    isInitialized = value;
                    if (Initialized != null)
                        Initialized(this, EventArgs.Empty);
                }
            }

            #endregion
            #endregion

            #region Internal

            void Load()
            {
                IsBusy = true;            // the code is not executed in the main UI thread
                treeData = Loader();

            }

            /// <summary>
            /// Runs after Load; it clears IsBusy, reports an error only if a handler is attached,
            /// and otherwise builds the nodes on the UI thread.
            /// </summary>
            void OnLoadCompleted(System.ComponentModel.RunWorkerCompletedEventArgs e)
            {
                IsBusy = false;
                if (e.Error != null && InitializeError != null)
                {
                    InitializeError(this, new SilverTreeAsyncModelErrorArgs(e.Error));
                }
                else
                {
                    SilverDispatcher.Send(FillTree);
                }
            }

            /// <summary>
            /// Wraps Load so that any exception reaches OnLoadCompleted as e.Error, as on the
            /// thread-pool path; the finally block makes the completion run on success and on
            /// failure.
            /// </summary>
            void InitializeAsync()
            {
                System.ComponentModel.RunWorkerCompletedEventArgs args = null;
                try
                {
                    Load();
                    args = new System.ComponentModel.RunWorkerCompletedEventArgs(this, null, false);
                }
                catch (Exception ex)
                {
                    args = new System.ComponentModel.RunWorkerCompletedEventArgs(this, ex, false);
                }
                finally
                {
                    OnLoadCompleted(args);
                }

            }

            /// <summary>
            /// For the root model (Element null), nodes are built with isAsync false, so the whole
            /// hierarchy returned by the service becomes NodeModels with plain TreeModel children.
            /// With Element set, each non-tag node gets an AsyncTreeModel instead. Setting
            /// IsInitialized last raises Initialized once the nodes are present.
            /// </summary>
            void FillTree()
            {
                if (Element == null)
                {
                    foreach (var tag in treeData)
                    {
                        AddNode(new NodeModel(tag, false));
                    }
                }
                else
                {
                    foreach (var tag in treeData)
                    {
                        var newNode = new NodeModel(tag, true);
                        AddNode(newNode);
                    }
                }

                IsInitialized = true;
            }

            #endregion
        }
        #endregion

        #region RootNodeModel

        /// <summary>
        /// The root node's model calls the tagging service for the owner's entity type name given
        /// at construction.
        /// </summary>
        private class RootNodeModel : SilverNodeModelBase<AsyncTreeModel>
        {
            
            string ownerEntityTypeName { get; set; }

            public RootNodeModel(bool showRoot, string ownerEntityTypeName)
                : base(new AsyncTreeModel())
            {
                // The chained assignment stores the same name in this node and in its model.
                Model.OwnerEntityTypeName = this.ownerEntityTypeName = ownerEntityTypeName;
                Model.Loader = LoadRootNodes;
            }

            public TagForTree[] LoadRootNodes()
            {
                return NodeLoader.LoadRootNodes(ownerEntityTypeName);
                }
            }
            #endregion

        #region Node Model

        public class NodeModel : ISilverNodeModel
        {
            protected TreeModel children;
            string imageUri;

            /// <summary>
            /// element must be non-null, because IsTag is read from it. For a category built with
            /// isAsync true that holds two tags, the category gets an AsyncTreeModel, and each tag
            /// becomes a NodeModel with an empty TreeModel and the document icon.
            /// </summary>
            public NodeModel(TagForTree element, bool isAsync = true)
            {
                if (isAsync && !element.IsTag)
                    children = new AsyncTreeModel { Element = element };
                else
                    children = new TreeModel();

                Data = element;

                if (element.IsTag)
                {
                    imageUri = ThemeManager.Instance.GetThemedImageByKey("IconDocument");
                }

                // Null Children counts as no children, so building recurses only into the data
                // that is present.
                foreach (var child in element.Children ?? new TagForTree[0])
                    AddChildren(child, isAsync);
            }

            public TagForTree Data
            {
                get; private set;
            }

            public Style Style
            {
                get { return null; }
            }

            public Style LeafStyle
            {
                get { return null; }
            }

            public string StyleThemeKey
            {
                get { return string.Empty; }
            }

            public string LeafStyleThemeKey
            {
                get { return string.Empty; }
            }

            public string ImageURI
            {
                get { return imageUri; }
            }

            public string Id
            {
                get { return Data == null ? null : Data.Id; }
            }

            public string Label
            {
                get { return Data == null ? null : Data.Name; }
            }

            public bool IsTag
            {
                get { return Data != null && Data.IsTag; }
            }

            public ISilverNodeModel ParentNode { get; set; }

            public ISilverTreeModel Children
            {
                get { return this.children; }
            }

            /// <summary>
            /// Sets ParentNode, the link that EnsureSelection walks upward.
            /// </summary>
            public void AddChildren(TagForTree element, bool isAsync)
            {
                var childNode = new NodeModel(element, isAsync);
                childNode.ParentNode = this;
                children.AddNode(childNode);
            }

            public bool IsSelectable
            {
                get { return true; }
            }
        }
        #endregion

        #region Node Loader
        /// <summary>
        /// All dialogs share one TaggingServiceClient, created by the static field initializer
        /// before its first use.
        /// </summary>
        static class NodeLoader
        {

            static TaggingServiceClient taggingService = new TaggingServiceClient();
            /// <summary>
            /// Calls the service synchronously; Load invokes it on a background thread, not on the
            /// UI thread.
            /// </summary>
            public static TagForTree[] LoadRootNodes(string ownerEntityTypeName)
            {
                return taggingService.GetCategoriesAndTagsForTree(ownerEntityTypeName);
            }
        }
        #endregion
    }
}
