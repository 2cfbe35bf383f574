/*
 * Drop-down layer that shows a tree of merge data fields and reports the field that is picked.
 * SetDataModel supplies the root node model, and a Show overload attaches the layer to an element
 * and opens it. When a data node is selected while the layer is shown, DataFieldSelected receives
 * that node's DataField path and the layer closes itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorveNor;
using TorveNor.Design;
using Decisions.Silverlight.UI.Controls.Layers;
using Decisions.Silverlight.UI.Controls.Timber;
using Decisions.Silverlight.UI.Themes;
using TorveNor.SL;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Controls.RichText.MergeEditor
{
    internal class MergeDataPickerLayer : SilverLayer
    {
        private SilverTree tree = null;

        public MergeDataPickerLayer()
        {
            ContentControl content = new ContentControl { Content = tree = new SilverTree { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Width = 200, Height = 150} };
            ThemeManager.SetStyleKey(content, "MergeEditorDropDown");
            this.Content = content;
            
            tree.SelectedNodeChanged += OnSelectedNodeChanged;

            this.ShowOverlay = false;
            this.AutoClose = true;
        }

        private void OnSelectedNodeChanged(object sender, SilverTreeNodeEventArgs args)
        {
            // Only data node models carry a DataField; selections made while hidden, or of other
            // node types, raise nothing and leave the layer open.
            if (!IsShown || args.NodeModel == null || !(args.NodeModel is MergeEditorDataNodeModel)) return;

            if (DataFieldSelected != null)
                DataFieldSelected(((MergeEditorDataNodeModel)args.NodeModel).DataField);

            Close();   
        }

        internal event Action<string> DataFieldSelected;


        internal void SetDataModel(MergeEditorDataNodeModel model)
        {
            tree.RootModelNode = model;
        }

        internal void Show(FrameworkElement stickTo)
        {
            // Clearing the selection first means that picking the previously chosen field again
            // still changes the selection.
            tree.SelectedNode = null;

            this.LayoutStrategy = new AttachedLayoutStrategy(new GlobalRectangle(stickTo),
                0, double.NaN, double.NaN, 0, false,
                false);

            Content.VerticalAlignment = VerticalAlignment.Top;
            Content.HorizontalAlignment = HorizontalAlignment.Left;


            Show();   
        }

        internal void Show(FrameworkElement stickTo, Rect rect)
        {
            tree.SelectedNode = null;


            this.LayoutStrategy = new AttachedLayoutStrategy(new GlobalRectangle(stickTo, rect), 0, double.NaN, double.NaN, 0, false, false);

           
            Content.VerticalAlignment = VerticalAlignment.Top;
            Content.HorizontalAlignment = HorizontalAlignment.Left;

            var rootVisual = Application.Current.RootVisual;
            var containerRect = new Rect(new Point(0, 0), rootVisual.RenderSize);
            
            // The content is measured against the whole root visual and arranged once with the
            // first strategy, to find out whether it would run past the bottom.
            Content.Measure(new Size(containerRect.Width, containerRect.Height));
            Rect contentPosition = LayoutStrategy.ArrangeContent(Content, Content.DesiredSize);

            // Example: root height 600, content height 150 and arranged top 500 give a bottom of
            // 650, which is over 600; since 500 - 150 = 350 > 0, the second numeric offset becomes
            // -150 instead of NaN, and the fourth becomes NaN instead of 0.
            if (contentPosition.Bottom > containerRect.Height)
            {
                double top = (contentPosition.Top - Content.DesiredSize.Height) > 0 ? -Content.DesiredSize.Height : double.NaN;
                this.LayoutStrategy = new AttachedLayoutStrategy(new GlobalRectangle(stickTo, rect), 0,
                    top, double.NaN, double.NaN, false, false);

                Content.VerticalAlignment = VerticalAlignment.Top;
            }

            Show();
        }

    }
}
