/*
 * Holds the root node of a merge tree and rebuilds it from the assigned data loader. The root is
 * replaced whenever a non-null loader is set, and it is dropped on disposal.
 */
using TorveNor;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using System;


namespace ZalvoVia.Mvc.Host.Helpers
{
    public class MergeEditor : IDisposable
    {
        public MergeEditorNodeModel RootDataNode
        {
            get
            {
                return rootDataNode;
            }
        }
        private MergeEditorNodeModel rootDataNode = null;


        #region C'stor

        /// <summary>
        /// Default C'stor for the MergeEditor.
        /// </summary>
        public MergeEditor()
        {
            rootDataNode = null;
        }

        #endregion // C'stor


        #region Public Properties

        public IMergeDataLoader DataLoader
        {
            get
            {
                // The loader is read back from the root node, so it is null whenever there is no
                // root.
                return (rootDataNode == null) ? null : rootDataNode.DataLoader;
            }
            set
            {
                // Setting null when there is no root leaves the state unchanged.
                if (rootDataNode != null && value == null)
                {
                    rootDataNode = null;
                }
                else if (value != null)
                {
                    // Every non-null assignment builds a fresh root, even when the same loader is
                    // assigned again, so any tree state held by the old root is lost.
                    rootDataNode = new RootMergeEditorNodeModel(value);
                }
            }
        }

        #endregion // Public Properties


        #region Implementation of IDisposable

        /// <summary>
        /// Disposal goes through the setter, which drops the root node.
        /// </summary>
        public void Dispose()
        {
            DataLoader = null;
        }

        #endregion // Implementation of IDisposable

    }
}
