/*
 * Builds the child nodes shown under one node of a merge editor's data tree, pulling names from a
 * loader that may also offer dynamic, factory or calculated data through extra interfaces.
 * Initialize picks a loading routine from the node type and path, stores the result in the nodes
 * array, then marks the model initialized and raises Initialized. Each generated
 * MergeEditorNodeModel gets the same loader and a dotted path, so deeper levels load lazily
 * through their own models. Normalize then walks whatever has already been loaded and flattens it
 * into the non-category nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class MergeEditorDataTreeModel : IHtmlTreeAsyncModel
    {
        /// <summary>
        /// These names are both the labels of the two root categories and the path values the
        /// switch in InitializeAsync matches, so renaming one changes the routing.
        /// </summary>
        public const string DATA_NODE_NAME = "Data";
        public const string CALCULATED_FIELDS_NODE_NAME = "Calculated Fields";

        public string CurrentPath
        {
            get { return currentPath; }
            set { currentPath = value; }
        }

        private IMergeDataLoader loader;
        private string currentPath;
        private MergeEditorNodeType currentNodeType;
        /// <summary>
        /// Stays null until a load routine finishes and assigns it, so a failed or unsupported load
        /// leaves it unset.
        /// </summary>
        private IHtmlNodeModel[] nodes = null;
        
        /// <summary>
        /// Three states: null means not started or failed, false means a load is running, and true
        /// means done.
        /// </summary>
        private bool? initialized = null;

        public MergeEditorDataTreeModel(IMergeDataLoader loader, string path, MergeEditorNodeType nodeType)
        {
            this.loader = loader;        
            this.currentPath = path;            
            this.currentNodeType = nodeType;
        }

        public IHtmlNodeModel[] Nodes
        {
            get
            {
                // Callers reading before a load completes get an empty array rather than null.
                if (nodes == null) return new IHtmlNodeModel[0];
                return nodes;    
            }
        }
        
        public void Initialize()
        {
            // Runs at most once unless loading failed: false for a load in progress blocks a
            // second attempt, and a failure resets the value to null.
            if (initialized.HasValue) return;
            initialized = false;            
            // Both branches call the same method, and it contains no awaits, so loading runs on
            // the calling thread before Initialize returns.
            if (loader.IsLoadingAsync) InitializeAsync();
            else InitializeAsync();
        }

        /// <summary>
        /// Routing examples: a Category with path "" lists the root groups, "Data" lists root data,
        /// "Calculated Fields" lists calculated fields, and a Category such as "Customer" goes to
        /// LoadDynamicAndFactoryData. A Data or DynamicData node at "Customer.Name" lists its
        /// children. Any other node type loads nothing but is still marked initialized, with an
        /// empty Nodes.
        /// </summary>
        private void InitializeAsync()
        {
            try
            {
                if (currentNodeType == MergeEditorNodeType.Category)
                {
                    switch (currentPath)
                    {
                        case "":
                            LoadCategories();
                            break;
                        case DATA_NODE_NAME:
                            LoadData(String.Empty);
                            break;
                        case CALCULATED_FIELDS_NODE_NAME:
                            LoadCalculatedFields();
                            break;
                        default:
                            LoadDynamicAndFactoryData(currentPath);
                            break;
                    }
                }
                else if (currentNodeType == MergeEditorNodeType.Data || currentNodeType == MergeEditorNodeType.DynamicData)
                    LoadData(currentPath);

                // Reached only when loading succeeded; on an exception the flag is reset and
                // the event never fires, so listeners must tolerate silence.
                initialized = true;
                if(Initialized != null) Initialized(this, EventArgs.Empty);
            }
            catch (Exception)
            {
                // The exception is swallowed, so any earlier nodes stay as they were and a later
                // Initialize call can retry.
                initialized = null;
            }
        }

        /// <summary>
        /// Only groups that would have content are added, so a loader with neither data nor
        /// calculated fields yields an empty root.
        /// </summary>
        private void LoadCategories()
        {
            List<IHtmlNodeModel> nodeList = new List<IHtmlNodeModel>();

            if (LoaderHasData)
              nodeList.Add(new MergeEditorNodeModel(loader, DATA_NODE_NAME, MergeEditorNodeType.Category));

            if (LoaderHasCalculatedFields)
                nodeList.Add(new MergeEditorNodeModel(loader, CALCULATED_FIELDS_NODE_NAME, MergeEditorNodeType.Category));
           
            this.nodes =  nodeList.ToArray();
        }

        /// <summary>
        /// Calls LoadCalculateData just to test for content, and LoadCalculatedFields calls it
        /// again on expansion. Blank entries count here but are dropped there, so the group can
        /// show with no children.
        /// </summary>
        private bool LoaderHasCalculatedFields
        {
            get
            {
                var calcLoader = loader as IMergeCalculatedDataLoader;
                if (calcLoader != null)
                {
                    var fields = calcLoader.LoadCalculateData();
                    return (fields != null && fields.Length > 0);
                }
                 return false;
            }
        }

        /// <summary>
        /// Checks for content across plain data at the current path plus root-level dynamic
        /// categories, factory categories and factory data. Dynamic data is not queried here, and
        /// blank names still count as content.
        /// </summary>
        private bool LoaderHasData
        {
            get
            {
                List<String> nodeList = new List<string>(loader.LoadData(currentPath) ?? new string[0]);

                IMergeDynamicDataLoader dynLoader = loader as IMergeDynamicDataLoader;
                if (dynLoader != null)
                {
                    nodeList.AddRange(dynLoader.LoadDynamicCategories(String.Empty) ?? new string[0]);
                }

                IMergeFactoryDataLoader factoryLoader = loader as IMergeFactoryDataLoader;
                if (factoryLoader != null)
                {   
                    nodeList.AddRange(factoryLoader.LoadFactoryCategories(String.Empty) ?? new string[0]);
                    nodeList.AddRange(factoryLoader.LoadFactoryData(String.Empty) ?? new string[0]);
                }

                return nodeList.Count > 0;
            }
        }

        /// <summary>
        /// When the loader is not a calculated-data loader, nodes is left as it was and Nodes stays
        /// empty. Items are ordered with the default string comparer.
        /// </summary>
        private void LoadCalculatedFields()
        {
            var calcLoader = loader as IMergeCalculatedDataLoader;
            if (calcLoader != null)
            {
                this.nodes =
                    (from item in (calcLoader.LoadCalculateData() ?? new string[0]).OrderBy(fx => fx)
                     where !String.IsNullOrWhiteSpace(item)
                     select (IHtmlNodeModel)new MergeEditorNodeModel(loader, item, MergeEditorNodeType.CalculatedData)).ToArray();
            }            
        }

        /// <summary>
        /// Child paths are the parent path plus a dot plus the item, so "Order" with "Total"
        /// becomes "Order.Total", while the root gives just "Total". Nodes are added in this order:
        /// plain data, dynamic categories, dynamic data, factory categories and factory data.
        /// </summary>
        private void LoadData(string dataPath)
        {
            string buildPath = dataPath ?? String.Empty;
            // The dot is added only for a non-empty path, so root children get no leading dot.
            if (buildPath.Length > 0) buildPath += '.';

            List<MergeEditorNodeModel> dataNodes = new List<MergeEditorNodeModel>();
            
            dataNodes.AddRange(
              from item in (loader.LoadData(dataPath) ?? new string[0])               
              where !String.IsNullOrWhiteSpace(item)
                 select new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.Data));
            
            IMergeDynamicDataLoader dynLoader = loader as IMergeDynamicDataLoader;
            if (dynLoader != null)
            {
                // A dynamic category whose full path is already a plain data node is skipped, so
                // the same field never appears twice as both a data node and a category.
                dataNodes.AddRange(
                    from item in
                        dynLoader.LoadDynamicCategories(dataPath) ?? new string[0]
                    where !string.IsNullOrWhiteSpace(item) &&
                          dataNodes.Any(node => string.Equals(node.DataField, buildPath + item)) == false
                    select new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.Category));
                
                // Dynamic data is listed only below the root, never at the top level.
                if (!string.IsNullOrEmpty(dataPath))
                {                
                    dataNodes.AddRange(from item in (dynLoader.LoadDynamicData(dataPath) ?? new string[0])
                                       where !String.IsNullOrWhiteSpace(item)
                                       select new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.DynamicData));
                }
            }

            IMergeFactoryDataLoader factoryLoader = loader as IMergeFactoryDataLoader;
            // Factory categories are deduplicated against every node added so far, but factory
            // data items are added without that check.
            if (factoryLoader != null)
            {    
                // load first the factory categories
                dataNodes.AddRange(
                    from item in
                        factoryLoader.LoadFactoryCategories(dataPath) ?? new string[0]
                    where !string.IsNullOrWhiteSpace(item) &&
                          dataNodes.Any(node => string.Equals(node.DataField, buildPath + item)) == false
                    select
                        new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.Category));

                // then factory data
                dataNodes.AddRange(
                    from item in
                        factoryLoader.LoadFactoryData(dataPath) ?? new string[0]
                    where !string.IsNullOrWhiteSpace(item)
                    select
                        new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.Data));                                                
            }

            this.nodes =
                (from MergeEditorNodeModel m in dataNodes
                 select (IHtmlNodeModel) m).ToArray();
        }

        /// <summary>
        /// Serves category nodes below the root, where plain loader data is not listed. Here
        /// dynamic categories are not deduplicated, but factory categories are still checked
        /// against them.
        /// </summary>
        private void LoadDynamicAndFactoryData(string dataPath)
        {
            string buildPath = dataPath ?? String.Empty;
            if (buildPath.Length > 0) buildPath += '.';

            List<MergeEditorNodeModel> dataNodes = new List<MergeEditorNodeModel>();

            IMergeDynamicDataLoader dynLoader = loader as IMergeDynamicDataLoader;
            if (dynLoader != null)
            {
                dataNodes.AddRange(from item in dynLoader.LoadDynamicCategories(dataPath) ?? new string[0]
                                   where !string.IsNullOrWhiteSpace(item)
                                   select new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.Category));

                dataNodes.AddRange(from item in dynLoader.LoadDynamicData(dataPath) ?? new string[0]
                                   where !string.IsNullOrWhiteSpace(item)
                                   select new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.DynamicData));
            }


            IMergeFactoryDataLoader factoryLoader = loader as IMergeFactoryDataLoader;
            if (factoryLoader != null)
            {
                // load first the factory categories
                dataNodes.AddRange(
                    from item in
                        factoryLoader.LoadFactoryCategories(dataPath) ?? new string[0]
                    where !string.IsNullOrWhiteSpace(item) &&
                          dataNodes.Any(node => string.Equals(node.DataField, buildPath + item)) == false
                    select
                        new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.Category));

                // then factory data
                dataNodes.AddRange(
                    from item in
                        factoryLoader.LoadFactoryData(dataPath) ?? new string[0]
                    where !string.IsNullOrWhiteSpace(item)
                    select
                        new MergeEditorNodeModel(loader, buildPath + item, MergeEditorNodeType.Data));
            }
                      
            this.nodes =
                (from MergeEditorNodeModel m in dataNodes
                 select (IHtmlNodeModel)m).ToArray();
        }

        public event EventHandler Initialized;
        public event EventHandler<HtmlTreeAsyncModelErrorArgs> InitializeError; // the built IHtmlTreeAsyncModel (Models/Tree) has the error event

        /// <summary>
        /// Reports false both while loading and after a failure.
        /// </summary>
        public bool IsInitialized { get { return initialized ?? false; } }

        /// <summary>
        /// Depth-first walk using a stack: pushing siblings in order means they pop in reverse, so
        /// root nodes A then B yield B's subtree before A. Categories are not yielded, but their
        /// children are still visited.
        /// </summary>
        public IEnumerable<MergeEditorNodeModel> Normalize()
        {
            Stack<MergeEditorNodeModel> childModels = new Stack<MergeEditorNodeModel>(Nodes.OfType<MergeEditorNodeModel>());
            while (childModels.Count > 0)
            {
                MergeEditorNodeModel child = childModels.Pop();
                if (child.NodeType != MergeEditorNodeType.Category)
                    yield return child;

                IHtmlTreeAsyncModel asyncChildTree = child.Children as IHtmlTreeAsyncModel;
                // Unloaded async children are skipped rather than initialized, so the result
                // covers only parts of the tree already expanded.
                if (asyncChildTree != null && !asyncChildTree.IsInitialized)
                    continue;

                // Copied to an array before pushing so the loop does not enumerate the child
                // model's nodes while the stack is changed.
                MergeEditorNodeModel[] childItems = child.Children.Nodes.OfType<MergeEditorNodeModel>().ToArray();
                foreach (MergeEditorNodeModel childChild in childItems)
                    childModels.Push(childChild);
            }
        }
    }
}
