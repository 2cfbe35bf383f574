/*
 * Serves as the top level of an asynchronous tree model. Initialize subscribes to the builder's
 * ContextCreated and asks it to create the context; the handler unsubscribes, builds a
 * CategoryModel at the root path, sets IsInitialized and raises Initialized, and any exception is
 * passed to InitializeError. Nodes stays empty until then.
 */
using System;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Tree;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid.Model
{
    /// <summary>The top level of a property grid: built by its ContextBuilder, it lists the root nodes of the created context.</summary>
    public sealed class PropertyGridRootNodeModel : ISilverTreeAsyncModel
    {
        readonly ContextBuilder builder;
        CategoryModel root;

        public PropertyGridRootNodeModel(ContextBuilder builder)
        {
            this.builder = builder;
        }

        /// <summary>
        /// Read from the builder on each access, never cached.
        /// </summary>
        public IContextProvider Context => builder.Context;

        /// <summary>The server's editing context id when the context is remote.</summary>
        public string ContextId => (Context as RemoteContextProvider)?.ContextId;

        /// <summary>
        /// Empty before initialization and when no context was created.
        /// </summary>
        public ISilverNodeModel[] Nodes => root != null ? root.Nodes : new ISilverNodeModel[0];

        public bool IsInitialized { get; private set; }

        public event EventHandler Initialized;
        public event EventHandler<SilverTreeAsyncModelErrorArgs> InitializeError;

        public void Initialize()
        {
            // The handler is attached before CreateContext so that a context created synchronously
            // is not missed.
            builder.ContextCreated += OnContextCreated;
            builder.CreateContext();
        }

        void OnContextCreated(object sender, EventArgs e)
        {
            // Handles only the first ContextCreated; later ones do not rebuild the model.
            builder.ContextCreated -= OnContextCreated;
            try
            {
                // A null context still counts as initialized, with no nodes.
                root = builder.Context == null ? null : new CategoryModel(builder.Context, new string[0]);
                IsInitialized = true;
                if (Initialized != null) Initialized(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Failures in building the CategoryModel and in Initialized handlers both end up
                // here; if a handler threw, IsInitialized is already true.
                if (InitializeError != null) InitializeError(this, new SilverTreeAsyncModelErrorArgs(ex));
            }
        }
    }
}
