using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>Shows one ContextMenuItem inside a ContextMenuView and reports hover and click to that menu.</summary>
    public class ContextMenuItemView : ContentControl
    {
        readonly ContextMenuView menu;

        internal ContextMenuItemView(ContextMenuView menu, ContextMenuItem item)
        {
            this.menu = menu;
            ItemData = item;
            Content = item.Text;
            IsEnabled = !item.Disabled;
            MouseEnter += (s, e) => menu.ItemHovered(this);
            MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        public ContextMenuItem ItemData { get; private set; }

        public bool Disabled => ItemData.Disabled;

        public bool HasSubItems => ItemData.Items.Any();

        /// <summary>Set when the view's style was chosen by the menu and must not follow the menu's item style.</summary>
        public bool StyleOverriden { get; set; }

        public bool MouseOver
        {
            get { return (bool)GetValue(MouseOverProperty); }
            set { SetValue(MouseOverProperty, value); }
        }

        public static readonly DependencyProperty MouseOverProperty =
            DependencyProperty.Register("MouseOver", typeof(bool), typeof(ContextMenuItemView), new PropertyMetadata(false,
                (d, e) => VisualStateManager.GoToState((Control)d, (bool)e.NewValue ? "MouseOver" : "Normal", true)));

        void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            menu.ItemSelected(this);
        }
    }
}
