/*
 * Lazily loads the child node models of one merge data path for an asynchronous tree. Initialize
 * starts at most once: it asks the loader for child names and wraps each non-blank name in a node
 * model with the full dotted path. It then raises Initialized, or InitializeError if loading
 * throws.
 */
using System;
using System.Linq;
using Decisions.Silverlight.UI.Tree;
using TorveNor;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Controls.RichText.MergeEditor
{
    public class MergeEditorDataTreeModel : ISilverTreeAsyncModel, ISilverTreeModel
    {
        private IMergeDataLoader loader;
        private string path;
        private ISilverNodeModel[] nodes = null;
        /// <summary>
        /// Null means never started, false means started or failed, and true means loaded.
        /// </summary>
        private bool? initialized = null;

        public MergeEditorDataTreeModel(IMergeDataLoader loader, string path)
        {
            this.loader = loader;
            this.path = path;
        }
        
        public ISilverNodeModel[] Nodes
        {
            get { return this.nodes ?? new ISilverNodeModel[0]; }
        }
        public void Initialize()
        {
                if (initialized != null) return;

            initialized = false;

            // A synchronous loader runs inline; an async loader is moved off the UI thread, or
            // runs inline when the call is already on a worker thread.
            if (!loader.IsLoadingAsync) InitializeAsync();
            else if (SilverDispatcher.IsOnUIThread) SilverDispatcher.StartThread(InitializeAsync);
            else InitializeAsync();
        }
        private void InitializeAsync()
        {
            try
            {
                string path = this.path ?? string.Empty;
                // With path "Order", child "Total" becomes "Order.Total"; an empty path leaves
                // names bare, and LoadData still gets the unprefixed path.
                if (path.Length > 0) path += '.';

                this.nodes = (loader.LoadData(this.path) ?? new string[0]).Where(item => !string.IsNullOrWhiteSpace(item)).Select(item => new MergeEditorDataNodeModel(this.loader, path + item)).ToArray();

                initialized = true;
                if (Initialized != null) Initialized(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // After a failure, initialized stays false, so later Initialize calls return at
                // once and Nodes stays empty.
                if (InitializeError != null) InitializeError(this, new SilverTreeAsyncModelErrorArgs(ex));
            }
        }

        public event EventHandler Initialized;
        public event EventHandler<SilverTreeAsyncModelErrorArgs> InitializeError;
        public bool IsInitialized
        {
            get { return initialized ?? false; }
        }
    }
}
