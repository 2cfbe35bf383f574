/*
 * Tree node for one merge data field path. Its children come from its own
 * MergeEditorDataTreeModel, built on the same loader and path. When its UI node is attached, the
 * loader is queried off the UI thread to set the node's Expanded state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.Timber;
using Decisions.Silverlight.UI.Tree;
using TorveNor;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Controls.RichText.MergeEditor
{
    public class MergeEditorDataNodeModel : SilverNodeModelBase<MergeEditorDataTreeModel>, ISilverUINodeModel
    {
        private SilverNode uiNode = null;

        public MergeEditorDataNodeModel(IMergeDataLoader loader, string path) : base(new MergeEditorDataTreeModel(loader, path))
        {
            DataLoader = loader;
            DataField = path;
            if (!string.IsNullOrWhiteSpace(path))
            {
                // LastIndexOf gives -1 when there is no dot, so "Total" keeps the whole string,
                // while "Order.Total" uses "Total".
                Label = StringUtils.SplitCamelCaseString(path.Substring(Math.Max(0, path.LastIndexOf('.') + 1)));
            }
        }
        public IMergeDataLoader DataLoader { get; private set; }
        public string DataField { get; private set; }
        public void SetView(UIElement element)
        {
            this.uiNode = element as SilverNode;
            Expand(uiNode);
        }

        private void Expand(SilverNode node)
        {
            // A call on the UI thread restarts itself on a worker thread, so the possibly blocking
            // load does not run there.
            if (SilverDispatcher.IsOnUIThread)
            {
                //do not run this initial time on the ui thread.
                SilverDispatcher.StartThread(Expand, node);
                return;
            }

            bool expandNode = false;
            // A field with no child names, or a null result, is set expanded; a field with
            // children, or an empty path, is set collapsed.
            if (!string.IsNullOrEmpty(this.DataField))
                expandNode = (DataLoader.LoadData(this.DataField) ?? new string[0]).Count() <= 0;

            SilverDispatcher.Send(() => node.Expanded = expandNode);
        }


    }
}
