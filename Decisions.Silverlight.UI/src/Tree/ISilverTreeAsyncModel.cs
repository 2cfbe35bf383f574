using System;
using System.Windows;

namespace Decisions.Silverlight.UI.Tree
{

    /// <summary>
    /// Extends the ISilverTreeModel interface to support asynchronous initialization.
    /// </summary>
    public interface ISilverTreeAsyncModel : ISilverTreeModel
    {
        /// <summary>
        /// Call Initialize, then wait for Initialized or InitializeError before reading Nodes.
        /// </summary>
        void Initialize();
        event EventHandler Initialized;
        event EventHandler<SilverTreeAsyncModelErrorArgs> InitializeError;
        bool IsInitialized { get; }

    }
}
