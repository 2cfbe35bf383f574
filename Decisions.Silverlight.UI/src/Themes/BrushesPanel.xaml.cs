/*
 * Builds a filterable tree of theme brushes, with category folders and control nodes, and lets the
 * user pick one control's brush property to edit. SetEditorContext must run before anything else,
 * because every tree build reads EditorContext.Brushes. Picking a control node loads that
 * control's brushes into the properties list, and picking an entry there hands it to the
 * properties editor. DesignerColor turns the edited brush into a dotted
 * "Category.Control.Property" key, and setting it walks such a key back to a tree node and list
 * item.
 */
extern alias web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Decisions.Silverlight.UI.Controls.Timber;
using Decisions.Silverlight.UI.Themes.Controls;
using Decisions.Silverlight.UI.Tree;
using DesignerColor = global::Decisions.Silverlight.UI.Utilities.DesignerColor;
using TorveNor.ServiceLayer.Services.Theme;

namespace Decisions.Silverlight.UI.Themes
{
    using System.Windows.Controls.Primitives;

    public partial class BrushesPanel : UserControl
    {
        /// <summary>
        /// Set only while the DesignerColor setter selects a node itself, so
        /// OnBrushTreeSelectedNodeChanged ignores that selection and the setter fills the
        /// properties list directly.
        /// </summary>
        private bool treeEventsAreSuspended;

        public BrushesPanel()
        {
            InitializeComponent();
        }

        public void SetEditorContext(ThemeEditorContext editorContext)
        {
            this.EditorContext = editorContext;
            // An empty filter keeps every control group.
            ThemeNodeModel root = this.GetBrushesTreeRoot(string.Empty);
            // FillTree also runs the selection handler once with freshly built event args, so the
            // properties panel visibility matches the new tree.
            this.FillTree(this.brushesTree, root,
                new Action<object, SilverTreeNodeEventArgs>(this.OnBrushTreeSelectedNodeChanged));
        }

        public DesignerColor DesignerColor
        {
            get
            {
                // Reads propertiesEditor.ThemeBrush, so it relies on a brush having been selected
                // in the editor.
                return new DesignerColor
                {
                    Type = ThemeGradientType.Theme,
                    ThemeBrushKey = string.Format(
                        "{0}.{1}.{2}",
                        this.propertiesEditor.ThemeBrush.Category,
                        this.propertiesEditor.ThemeBrush.Control,
                        this.propertiesEditor.ThemeBrush.Property)
                };
            }

            set
            {
                if (this.EditorContext == null) return;
                if (value == null) return;
                if (value.Type != ThemeGradientType.Theme) return;

                // Categories may contain dots, so only the last two segments are used:
                // "Forms.Input.TextBox.Border" gives control "TextBox" and property "Border". Keys
                // with fewer than three segments are ignored.
                var path = value.ThemeBrushKey.Split('.');
                if (path.Length < 3) return;

                string controlName = path[path.Length - 2];
                string propertyName = path[path.Length - 1];

                // Control nodes are matched by label, and the first control node with that label is taken.
                SilverNode node = this.brushesTree.FindNode(n => n.Label == controlName && n is ControlTreeNodeModel);
                if (node != null)
                {
                    this.treeEventsAreSuspended = true;
                    this.brushesTree.SelectNode(node);
                    // Called directly because the tree handler is suspended. It also collapses the
                    // properties editor before replacing the list source.
                    this.FillControlProperties((ControlTreeNodeModel)node.NodeData);
                    var items = (IEnumerable<SilverThemeBrush>)this.propertiesList.ItemsSource;
                    if (items != null)
                    {
                        // Takes the first brush with that property name. If none matches, nothing
                        // in the list is selected.
                        SilverThemeBrush item = items.FirstOrDefault(p => p.Property == propertyName);
                        if (item != null) this.propertiesList.SelectedItem = item;
                    }

                    this.brushesPropertiesPanel.Visibility = Visibility.Visible;

                    // Scrolling to the selected item is deferred until the list's Loaded event.
                    this.propertiesList.Loaded += (sender, args) => { this.propertiesList.ScrollIntoView(this.propertiesList.SelectedItem); };
                    // The flag is set and cleared only when a matching node was found.
                    this.treeEventsAreSuspended = false;
                }
            }
        }

        private void OnBrushTreeSelectedNodeChanged(object sender, SilverTreeNodeEventArgs args)
        {
            if (this.treeEventsAreSuspended) return;
            // Only control nodes show the properties panel. The root and category folders hide it.
            if (args.NodeModel is ControlTreeNodeModel)
            {
                this.brushesPropertiesPanel.Visibility = Visibility.Visible;
                this.FillControlProperties((ControlTreeNodeModel)args.NodeModel);
            }
            else
            {
                this.brushesPropertiesPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void OnBrushFilterTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Each text change rebuilds the whole tree from EditorContext.Brushes, which resets
            // the panel through the selection handler.
            if (textBox != null) this.FillTreeBrushes(textBox.Text);
        }

        private void OnSelectedPropertyChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox == null) return;

            SilverThemeBrush selectedPropertyModel = (SilverThemeBrush)listBox.SelectedItem;
            // A cleared selection leaves the editor showing whatever it had before.
            if (selectedPropertyModel == null) return;

            this.propertiesEditor.EditorContext = this.EditorContext;
            this.propertiesEditor.ThemeBrush = selectedPropertyModel;
            this.propertiesEditor.Visibility = Visibility.Visible;
        }

        private void FillTree(SilverTree tree, ThemeNodeModel nodeModel,
            Action<object, SilverTreeNodeEventArgs> selectAction)
        {
            tree.RootModelNode = nodeModel;
            tree.ExpandAll();
            if (selectAction != null) selectAction(tree, new SilverTreeNodeEventArgs());
        }

        private void FillTreeBrushes()
        {
            this.FillTreeBrushes(string.Empty);
        }

        private void FillTreeBrushes(string filter)
        {
            // The same rebuild as SetEditorContext, with the selection handler called directly.
            this.brushesTree.RootModelNode = this.GetBrushesTreeRoot(filter);
            this.brushesTree.ExpandAll();
            this.OnBrushTreeSelectedNodeChanged(this.brushesTree, new SilverTreeNodeEventArgs());
        }

        private void FillControlProperties(ControlTreeNodeModel nodeModel)
        {
            // The editor stays hidden after each refill until a property is picked in
            // OnSelectedPropertyChanged.
            this.propertiesEditor.Visibility = Visibility.Collapsed;

            if (nodeModel == null) return;

            this.propertiesList.ItemsSource = this.EditorContext.GetThemeBrushes(nodeModel.Category, nodeModel.Control);
        }

        /// <summary>
        /// Brushes are grouped by category and then by control, kept when the control name starts
        /// with the filter (ignoring case), and regrouped by category. Categories left with no
        /// matching control vanish. For example, brushes ("Forms.Input", "TextBox"),
        /// ("Forms.Input", "ComboBox") and ("Forms", "Button") with filter "t" leave only Root &gt;
        /// Forms &gt; Input &gt; TextBox.
        /// </summary>
        private ThemeNodeModel GetBrushesTreeRoot(string filter)
        {
            ThemeNodeModel root = new ThemeNodeModel("Root");
            var items =
                this.EditorContext.Brushes.GroupBy(themeBrush => themeBrush.Category)
                    .SelectMany(categoryGroup => categoryGroup.GroupBy(themeBrush => themeBrush.Control),
                        (categoryGroup, controlGroup) => new
                        {
                            categoryGroup,
                            controlGroup
                        }).Where(a => string.IsNullOrEmpty(filter) || a.controlGroup.Key.StartsWith(filter, StringComparison.InvariantCultureIgnoreCase))
                    .GroupBy(a => a.categoryGroup.Key, a => a.controlGroup);

            foreach (var item in items)
            {
                // Each dotted segment becomes a nested folder. Existing folders are reused through
                // GetChildren, so "Forms" and "Forms.Input" share one Forms folder.
                var path = item.Key.Split('.');
                ThemeNodeModel folder = root;
                foreach (string nodeName in path)
                {
                    ThemeNodeModel child = folder.GetChildren(nodeName);
                    if (child == null)
                    {
                        child = new CategoryTreeNodeModel(nodeName);
                        folder.AddChildren(child);
                    }

                    folder = child;
                }

                foreach (var group in item)
                {
                    // Each control node gets the control name and the full dotted category key,
                    // not just the last folder name.
                    var controlNode = new ControlTreeNodeModel(group.Key, item.Key);
                    folder.AddChildren(controlNode);
                }
            }

            return root;
        }
    }
}
