/*
 * Renders a tree of ContextMenuItem objects as a themed menu, either embedded in a visual tree or
 * floated in a Popup anchored to a GlobalPoint. All root menus share one static popup, so showing
 * a root menu hides any other root menu held in it. Each submenu is created when an item with
 * sub-items is hovered, gets its own popup, and is linked through the parent and child fields.
 * Show attaches the popup under the first Panel of the root visual and mirrors alignment, anchor,
 * connectors and corners when the configured placement would not fit; UpdateTransform then
 * positions the view with a RenderTransform and moves the connector arrow. Item clicks travel from
 * ContextMenuItemView through ItemSelected and are re-raised up the submenu chain, while a handler
 * on the root visual closes menus when the user clicks outside them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Themes;
using System.Windows.Media;
using System.ComponentModel;
using System.Linq;

namespace Decisions.Silverlight.UI.Controls
{
    [TemplateVisualState(GroupName = "Common", Name = "Normal")]
    [TemplateVisualState(GroupName = "Common", Name = "Highlighted")]

    [TemplateVisualState(GroupName = "Mouse", Name = "MouseOut")]
    [TemplateVisualState(GroupName = "Mouse", Name = "MouseOver")]
    [TemplateVisualState(GroupName = "Mouse", Name = "Embedded")]

    [TemplatePart(Name = "Root", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "ContentArea", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "Presenter", Type = typeof(Panel))]
    [TemplatePart(Name = "Title", Type = typeof(TextBlock))]
    [TemplatePart(Name = "CloseButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "LeftConnectorTranslate", Type = typeof(TranslateTransform))]
    [TemplatePart(Name = "RightConnectorTranslate", Type = typeof(TranslateTransform))]
    [TemplatePart(Name = "TopConnectorTranslate", Type = typeof(TranslateTransform))]
    [TemplatePart(Name = "BottomConnectorTranslate", Type = typeof(TranslateTransform))]
    public sealed partial class ContextMenuView : ContentControl, INotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// These string keys are plain dependency properties with no default and no change
        /// callback; in this class only ChildMenuStyleKey is read, as the theme key handed to
        /// submenus.
        /// </summary>
        public static DependencyProperty MenuItemStyleKeyProperty = DependencyProperty.Register("MenuItemStyleKey", typeof(string), typeof(ContextMenuView), null);
        public static DependencyProperty MenuSeparatorStyleKeyProperty = DependencyProperty.Register("MenuSeparatorStyleKey", typeof(string), typeof(ContextMenuView), null);
        public static DependencyProperty MenuSectionTitleStyleKeyProperty = DependencyProperty.Register("MenuSectionTitleStyleKey", typeof(string), typeof(ContextMenuView), null);
        public static DependencyProperty ChildMenuStyleKeyProperty = DependencyProperty.Register("ChildMenuStyleKey", typeof(string), typeof(ContextMenuView), null);

        /// <summary>
        /// Listener attached to the application root visual's left-button-down by
        /// AddGlobalLeftButtonDownHandler; it forwards to OnVisualRootMouseLeftButtonDown and is
        /// detached and cleared by RemoveGlobalLeftButtonDownHandler.
        /// </summary>
        WeakEventListener<ContextMenuView, object, RoutedEventArgs> rootMouseLeftButtonDown;

        /// <summary>
        /// Item whose Items become this menu's entries; for a submenu it is the hovered parent
        /// item's data, so the submenu works on that part of the parent's tree.
        /// </summary>
        ContextMenuItem rootItem;
        /// <summary>
        /// Set only by the submenu constructor; a non-null parent makes this view a submenu, which
        /// moves it into its own popup and forces AutoHideMenu and AutoCloseMenu to false.
        /// </summary>
        ContextMenuView parent;
        /// <summary>
        /// The one submenu currently open from this menu, created in ItemHovered and released in
        /// HideChildMenu; the chain of child links is what the outside-click check and
        /// UpdateTransform walk.
        /// </summary>
        ContextMenuView child;
        FrameworkElement root = null;
        FrameworkElement contentArea = null;
        Panel presenter = null;
        Panel secondaryPresenter = null;
        /// <summary>
        /// Item view currently drawn as hovered; OnApplyTemplate moves the hover to the rebuilt
        /// view whose ItemData matches, so the highlight survives a template change.
        /// </summary>
        ContextMenuItemView hoveredItemView = null;
        TextBlock titleElement;
        ButtonBase closeButton;

        /// <summary>
        /// Root menus round every corner and their title the top two; the submenu constructor
        /// overrides both, and SetRuntimeOverrides may mirror them while shown.
        /// </summary>
        Corners menuCorners = Corners.All;
        Corners titleCorners = Corners.UseTopLeft | Corners.UseTopRight;

        /// <summary>
        /// Popup owned by a submenu; root menus never create one, so selfPopup ?? menuHolder in
        /// UpdateTransform picks the right host for either kind.
        /// </summary>
        Popup selfPopup = null;
        /// <summary>
        /// Shared by every root menu in the application and created once by InitializePopup;
        /// because it holds one child at a time, HideMenu and IsMenuVisible can work without an
        /// instance.
        /// </summary>
        static Popup menuHolder = null;

        TranslateTransform rightConnectorTranslate = null;
        TranslateTransform leftConnectorTranslate = null;
        TranslateTransform topConnectorTranslate = null;
        TranslateTransform bottomConnectorTranslate = null;

        /// <summary>
        /// Last states sent to the VisualStateManager, so GoToState runs only on a change;
        /// OnApplyTemplate resets them to empty so a new template receives both states.
        /// </summary>
        string lastVisualState, lastMouseVisualState;

        bool autoHideEnabled = false;
        bool autoCloseEnabled = false;
        /// <summary>
        /// Guards the root visual handler so repeated Show calls attach it only once.
        /// </summary>
        bool autoHideGlobalHandleAdded = false;
        bool highlighted;
        bool mouseOver;
        bool hasTitle;
        bool hasIcons;
        bool hasCloseButton;

        string title;

        /// <summary>
        /// stick is the anchor as configured; runtimeStick is its mirrored form chosen by
        /// SetRuntimeOverrides and returned by StickTo only while the menu is shown.
        /// </summary>
        GlobalPoint stick;
        GlobalPoint runtimeStick = null;

        /// <summary>
        /// Each runtime override is null when the configured value applies; SetRuntimeOverrides
        /// clears and refills them right before the popup opens, and the matching getters consult
        /// them only while IsShown is true.
        /// </summary>
        HorizontalAlignment? runtimeHorizontalAlignment = null;
        VerticalAlignment? runtimeVerticalAlignment = null;
        bool? runtimeHasLeftConnector = null;
        bool? runtimeHasRightConnector = null;
        bool? runtimeHasTopConnector = null;
        bool? runtimeHasBottomConnector = null;
        Corners? runtimeCorners = null;
        Corners? runtimeTitleCorners = null;

        /// <summary>
        /// Empty means unset; the MenuStyleKey_Highlighted getter then falls back to MenuStyleKey.
        /// </summary>
        string menuStyleKey_Highlighted = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Shared setup for every other constructor; the style keys are only stored here, and each
        /// calling constructor applies one to the theme.
        /// </summary>
        private ContextMenuView()
        {
            this.InitializeComponent();

            parent = null;
            child = null;
            stick = null;

            MenuStyleKey = "ContextMenuView_Normal";
            MenuStyleKey_Highlighted = "ContextMenuView_Highlighted";
        }

        /// <summary>
        /// rootItem is taken as given; OnApplyTemplate, LoadAsyncItems, the sibling helpers and
        /// Dispose all read its Items.
        /// </summary>
        public ContextMenuView(ContextMenuItem rootItem)
            : this()
        {
            this.rootItem = rootItem;
            ThemeManager.SetStyleKey(this, MenuStyleKey);
        }

        /// <summary>
        /// Wraps the items in a fresh root item, skipping null entries; a null sequence gives a
        /// menu with no entries.
        /// </summary>
        public ContextMenuView(IEnumerable<ContextMenuItem> items)
            : this()
        {
            rootItem = new ContextMenuItem();
            if (items != null)
                foreach (ContextMenuItem item in items)
                    if (item != null)
                        rootItem.Items.Add(item);

            ThemeManager.SetStyleKey(this, MenuStyleKey);
        }

        /// <summary>
        /// Submenu constructor used by ItemHovered. The anchor is the parent item view with top and
        /// right offsets of -2 and NaN for left and bottom, and ItemHovered aligns the submenu Left
        /// and Top to that point; the top-left corner stays square in both the menu and its title.
        /// </summary>
        internal ContextMenuView(ContextMenuView parentMenu, ContextMenuItemView parentItem, ContextMenuItem rootItem)
            : this()
        {
            this.rootItem = rootItem;
            this.parent = parentMenu;
            this.stick = GlobalRelativePoint.Create(parentItem, Double.NaN, -2, -2, Double.NaN);

            this.menuCorners = Corners.UseTopRight | Corners.UseBottomLeft | Corners.UseBottomRight;
            this.titleCorners = Corners.UseTopRight;

            // Copied while the submenu is still hidden, so the Highlighted setter cannot throw
            // here.
            Highlighted = parent.Highlighted;

            // Keeps the submenu's look in step with its parent: on a Highlighted change the
            // parent's current ChildMenuStyleKey is taken again and the flag copied, and when the
            // flag changes its setter reapplies the style key.
            parent.PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "Highlighted")
                {
                    MenuStyleKey = parent.ChildMenuStyleKey;
                    MenuStyleKey_Highlighted = String.Empty;
                    Highlighted = parent.Highlighted;
                }
            };

            // A submenu uses the parent's child key for both states, since with the highlighted
            // key cleared its getter returns MenuStyleKey. Example: a parent with no
            // ChildMenuStyleKey and Highlighted true hands down its own highlighted key.
            MenuStyleKey = parent.ChildMenuStyleKey;
            MenuStyleKey_Highlighted = String.Empty;

            // Applies the chosen key here, since this constructor, unlike the public ones, does
            // not call ThemeManager.SetStyleKey itself.
            RefreshStyleKey();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Plain property: changing it later does not restyle the view by itself; the key is
        /// applied by the constructors and by RefreshStyleKey when Highlighted changes.
        /// </summary>
        public string MenuStyleKey { get; set; }

        public string MenuStyleKey_Highlighted
        {
            get
            {
                var value = this.menuStyleKey_Highlighted;
                if (String.IsNullOrEmpty(value))
                    value = MenuStyleKey; // falling back to MenuStyleKey if MenuStyleKey_Highlighted has not been set
                
                return value;
            }
            set
            {
                this.menuStyleKey_Highlighted = value;
            }
        }

        public string MenuItemStyleKey
        {
            get { return (string)GetValue(MenuItemStyleKeyProperty); }
            set { SetValue(MenuItemStyleKeyProperty, value); }
        }

        public string MenuSeparatorStyleKey
        {
            get { return (string)GetValue(MenuSeparatorStyleKeyProperty); }
            set { SetValue(MenuSeparatorStyleKeyProperty, value); }
        }

        public string MenuSectionTitleStyleKey
        {
            get { return (string)GetValue(MenuSectionTitleStyleKeyProperty); }
            set { SetValue(MenuSectionTitleStyleKeyProperty, value); }
        }

        /// <summary>
        /// Falls back to this menu's own key for its current state when no child key is set.
        /// Example: unset, Highlighted false and MenuStyleKey "ContextMenuView_Normal" gives
        /// "ContextMenuView_Normal".
        /// </summary>
        public string ChildMenuStyleKey
        {
            get
            {
                string retVal = (string)GetValue(ChildMenuStyleKeyProperty);
                if (String.IsNullOrEmpty(retVal))
                    retVal = Highlighted ? MenuStyleKey_Highlighted : MenuStyleKey;

                return retVal;
            }
            set { SetValue(ChildMenuStyleKeyProperty, value); }
        }

        #endregion

        #region Template override

        /// <summary>
        /// Every template part is re-read here. Mouse and click handlers are moved only when the
        /// part instance changes, so reapplying a template never doubles them, and the presenter is
        /// refilled only when a different Presenter panel arrives.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var newRoot = GetTemplateChild("Root") as FrameworkElement;
            if (root != newRoot)
            {
                if (root != null)
                {
                    root.MouseEnter -= OnLayoutRootMouseEnter;
                    root.MouseLeave -= OnLayoutRootMouseLeave;
                }

                root = newRoot;

                if (root != null)
                {
                    root.MouseEnter += OnLayoutRootMouseEnter;
                    root.MouseLeave += OnLayoutRootMouseLeave;
                }
            }

            contentArea = GetTemplateChild("ContentArea") as FrameworkElement;

            var newPresenter = GetTemplateChild("Presenter") as Panel;
            if (presenter != newPresenter)
            {
                presenter = newPresenter;

                // Primary items (IsSecondary false) go into Presenter in list order; a new view
                // whose data matches the previously hovered view takes over the hover.
                if (presenter != null)
                    foreach (ContextMenuItem item in rootItem.Items.Where(item => !item.IsSecondary))
                    {
                        var itemView = new ContextMenuItemView(this, item);
                        presenter.Children.Add(itemView);

                        if (hoveredItemView != null && item == hoveredItemView.ItemData)
                        {
                            hoveredItemView = itemView;
                            hoveredItemView.MouseOver = true;
                        }
                    }
            }

            // SecondaryPresenter is optional and not declared as a template part; it receives the
            // IsSecondary items, each given StyleOverriden and the fixed
            // "ContextMenuItemView_Normal" key instead of the menu's item style.
            this.secondaryPresenter = GetTemplateChild("SecondaryPresenter") as Panel;
            if (this.secondaryPresenter != null)
            {
                foreach (ContextMenuItem item in rootItem.Items.Where(item => item.IsSecondary))
                {
                    var itemView = new ContextMenuItemView(this, item);
                    itemView.StyleOverriden = true;
                    ThemeManager.SetStyleKey(itemView, "ContextMenuItemView_Normal");

                    this.secondaryPresenter.Children.Add(itemView);
                    if (hoveredItemView != null && item == hoveredItemView.ItemData)
                    {
                        hoveredItemView = itemView;
                        hoveredItemView.MouseOver = true;
                    }
                }
            }

            // Title may have been set before the template existed, so the stored text is pushed to
            // the new element.
            titleElement = GetTemplateChild("Title") as TextBlock;
            if (titleElement != null)
                titleElement.Text = title;

            var newCloseButton = GetTemplateChild("CloseButton") as ButtonBase;
            if (closeButton != newCloseButton)
            {
                if (closeButton != null)
                    closeButton.Click -= OnCloseButtonClick;

                closeButton = newCloseButton;
                
                if (closeButton != null)
                    closeButton.Click += OnCloseButtonClick;
            }

            // Connector transforms are re-read with each template; the ConnectorVerticalOffset and
            // ConnectorHorizontalOffset setters write into whichever of them exist.
            rightConnectorTranslate = GetTemplateChild("RightConnectorTranslate") as TranslateTransform;
            leftConnectorTranslate = GetTemplateChild("LeftConnectorTranslate") as TranslateTransform;
            topConnectorTranslate = GetTemplateChild("TopConnectorTranslate") as TranslateTransform;
            bottomConnectorTranslate = GetTemplateChild("BottomConnectorTranslate") as TranslateTransform;

            // Clearing the cached states makes RefreshVisualStyle send both state groups to this
            // template, and UpdateTransform then places the view using the parts now available.
            lastVisualState = lastMouseVisualState = String.Empty;

            RefreshVisualStyle();
            UpdateTransform();
        }

        void OnLayoutRootMouseEnter(object sender, MouseEventArgs e)
        {
            mouseOver = true;
            RefreshVisualStyle();
        }

        /// <summary>
        /// Leaving the menu clears the hovered item; ItemHovered keeps an open submenu in that
        /// case, so moving the pointer from an item into its submenu does not close it.
        /// </summary>
        void OnLayoutRootMouseLeave(object sender, MouseEventArgs e)
        {
            mouseOver = false;
            ItemHovered(null);
            RefreshVisualStyle();
        }

        /// <summary>
        /// Sets the Common group from the highlight flag and the Mouse group from where the view
        /// lives. A visual parent other than a Popup gives Embedded; otherwise MouseOver is used
        /// while the pointer is over it, a submenu is open, or this view is itself a submenu, and
        /// MouseOut in every other case.
        /// </summary>
        void RefreshVisualStyle()
        {
            var state = highlighted ? "Highlighted" : "Normal";
            // This local parent is the visual parent; this.parent on the next line is the parent
            // menu field.
            var parent = VisualTreeHelper.GetParent(this);
            var mouseState = !(parent == null || parent is Popup) ? "Embedded" : mouseOver || child != null || this.parent != null ? "MouseOver" : "MouseOut";

            if (lastVisualState != state)
                VisualStateManager.GoToState(this, lastVisualState = state, true);

            if (lastMouseVisualState != mouseState)
                VisualStateManager.GoToState(this, lastMouseVisualState = mouseState, true);
        }

        /// <summary>
        /// Picks the highlighted or normal key and calls ThemeManager only when it differs from the
        /// key already set.
        /// </summary>
        void RefreshStyleKey()
        {
            var styleKey = highlighted ? MenuStyleKey_Highlighted : MenuStyleKey;
            if (ThemeManager.GetStyleKey(this) != styleKey)
                ThemeManager.SetStyleKey(this, styleKey);
        }

        /// <summary>
        /// The event is raised first; the menu then hides only when AutoCloseMenu is on, which is
        /// never true for a submenu.
        /// </summary>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.MenuClosedFromButton != null)
                this.MenuClosedFromButton(this);

            if (AutoCloseMenu)
                Hide();
        }

        /// <summary>
        /// Moves the hover to item. Reporting the same view again does nothing, and a null item
        /// while a submenu is open and an item hovered is ignored, keeping that submenu. Otherwise
        /// the open submenu is closed and the old hover cleared; a null or disabled item stops
        /// there with nothing hovered, and an enabled item is highlighted and, if it has sub-items,
        /// gets a new submenu.
        /// </summary>
        internal void ItemHovered(ContextMenuItemView item)
        {
            if (hoveredItemView == item)
                return;

            if (child != null && hoveredItemView != null && item == null)
                return;

            HideChildMenu();

            if (hoveredItemView != null)
            {
                hoveredItemView.MouseOver = false;
                hoveredItemView = null;
            }

            if (item == null || item.Disabled)
                return;

            hoveredItemView = item;

            if (hoveredItemView != null)
            {
                hoveredItemView.MouseOver = true;
                if (hoveredItemView.HasSubItems)
                {
                    // A new submenu is built on every such hover; its clicks reach this menu
                    // through OnChildItemClick, and Show hosts it in its own popup.
                    child = new ContextMenuView(this, hoveredItemView, hoveredItemView.ItemData);
                    child.MenuItemClicked += OnChildItemClick;
                    child.HorizontalAlignment = HorizontalAlignment.Left;
                    child.VerticalAlignment = VerticalAlignment.Top;
                    child.Show();
                }
            }
        }

        /// <summary>
        /// Runs the item's own click first, then MenuItemClicked, then hides only a menu without a
        /// visual parent whose AutoCloseMenu is on; a submenu never hides itself here and relies on
        /// its parent's OnChildItemClick.
        /// </summary>
        internal void ItemSelected(ContextMenuItemView item)
        {
            if (item == null || item.Disabled)
                return;

            item.ItemData.InvokeClicked();

            if (this.MenuItemClicked != null)
                MenuItemClicked(this, item.ItemData);

            if (AutoCloseMenu && VisualTreeHelper.GetParent(this) == null)
                Hide();
        }

        /// <summary>
        /// Re-raises a submenu click with this menu as sender, so each level passes it up and the
        /// root's subscribers see the root as sender. With auto-close on, a root without a visual
        /// parent hides itself and all submenus; an embedded root only closes its submenu and
        /// hover.
        /// </summary>
        private void OnChildItemClick(ContextMenuView menu, ContextMenuItem item)
        {
            if (this.MenuItemClicked != null)
                MenuItemClicked(this, item);

            if (AutoCloseMenu)
            {
                if (VisualTreeHelper.GetParent(this) == null)
                    Hide();
                else
                {
                    HideChildMenu();
                    ItemHovered(null);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// May change only while hidden, since it swaps the theme style key; the key is set before
        /// the visual states, and the notification comes last because submenus listen for it to
        /// restyle themselves.
        /// </summary>
        public bool Highlighted
        {
            get
            {
                return highlighted;
            }
            set
            {
                if (highlighted == value)
                    return;

                if (IsShown)
                    throw new InvalidOperationException("Cannot set highlighted property when menu is visible.");

                highlighted = value;

                RefreshStyleKey();
                RefreshVisualStyle();

                OnPropertyChanged("Highlighted");
            }
        }

        public bool HasTitle
        {
            get
            {
                return hasTitle;
            }
            set
            {
                if (hasTitle == value)
                    return;

                hasTitle = value;

                RefreshVisualStyle();
                OnPropertyChanged("HasTitle");
            }
        }

        public bool HasCloseButton
        {
            get
            {
                return hasCloseButton;
            }
            set
            {
                if (hasCloseButton == value)
                    return;

                hasCloseButton = value;

                RefreshVisualStyle();
                OnPropertyChanged("HasCloseButton");
            }
        }

        public bool HasIcons
        {
            get
            {
                return hasIcons;
            }
            set
            {
                if (hasIcons == value)
                    return;

                hasIcons = value;

                RefreshVisualStyle();
                OnPropertyChanged("HasIcons");
            }
        }

        /// <summary>
        /// A non-empty title turns HasTitle on; clearing the title leaves HasTitle as it was.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title == value)
                    return;

                title = value;
                if (titleElement != null)
                    titleElement.Text = value;

                if (!string.IsNullOrEmpty(title))
                    HasTitle = true;

                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Returns the mirrored anchor while shown, otherwise the configured one. Setting stores
        /// only the configured anchor and asks the visual parent to rearrange, which affects an
        /// embedded menu; a popup menu moves on its next UpdateTransform.
        /// </summary>
        public GlobalPoint StickTo
        {
            get
            {
                return IsShown && runtimeStick != null ? runtimeStick : stick;
            }
            set
            {
                if (stick == value)
                    return;

                stick = value;

                var parentElement = VisualTreeHelper.GetParent(this) as UIElement;
                if (parentElement != null)
                    parentElement.InvalidateArrange();

                OnPropertyChanged("StickTo");
            }
        }

        /// <summary>
        /// The setter changes only the configured corners; while shown, a mirrored value from
        /// SetRuntimeOverrides takes precedence in the getter.
        /// </summary>
        public Corners MenuCorners
        {
            get
            {
                return IsShown && runtimeCorners.HasValue ? runtimeCorners.Value : menuCorners;
            }
            set
            {
                if (menuCorners == value)
                    return;

                menuCorners = value;

                OnPropertyChanged("MenuCorners");
            }
        }

        public Corners TitleCorners
        {
            get
            {
                return IsShown && runtimeTitleCorners.HasValue ? runtimeTitleCorners.Value : titleCorners;
            }
            set
            {
                if (titleCorners == value)
                    return;

                titleCorners = value;

                OnPropertyChanged("TitleCorners");
            }
        }

        /// <summary>
        /// An embedded view counts as shown when Visible; a popup-hosted view only when one of the
        /// two popups holds it as child and is open.
        /// </summary>
        public bool IsShown
        {
            get
            {
                var parentElement = VisualTreeHelper.GetParent(this);
                if (parentElement != null && !(parentElement is Popup))
                    return Visibility == Visibility.Visible;

                return (selfPopup != null && selfPopup.Child == this && selfPopup.IsOpen) ||
                       (menuHolder != null && menuHolder.Child == this && menuHolder.IsOpen);
            }
        }

        public bool IsHidden
        {
            get
            {
                return !IsShown;
            }
        }

        /// <summary>
        /// Alignment used for placement: the runtime mirror while shown, the configured
        /// HorizontalAlignment otherwise; the vertical property below follows the same rule.
        /// </summary>
        private HorizontalAlignment ActualHorizontalAlignment
        {
            get
            {
                return IsShown && runtimeHorizontalAlignment != null ?
                    (HorizontalAlignment)runtimeHorizontalAlignment : HorizontalAlignment;
            }
        }

        private VerticalAlignment ActualVerticalAlignment
        {
            get
            {
                return IsShown && runtimeVerticalAlignment != null ?
                    (VerticalAlignment)runtimeVerticalAlignment : VerticalAlignment;
            }
        }

        /// <summary>
        /// Always false for a submenu, so a submenu's outside-click handler only closes its own
        /// child and hover.
        /// </summary>
        public bool AutoHideMenu
        {
            get
            {
                return parent != null ? false : autoHideEnabled;
            }
            set
            {
                if (autoHideEnabled == value)
                    return;

                autoHideEnabled = value;
                OnPropertyChanged("AutoHideMenu");
            }
        }

        /// <summary>
        /// Always false for a submenu, so item and close-button clicks never hide a submenu
        /// directly.
        /// </summary>
        public bool AutoCloseMenu
        {
            get
            {
                return parent != null ? false : autoCloseEnabled;
            }
            set
            {
                if (autoCloseEnabled == value)
                    return;

                autoCloseEnabled = value;
                OnPropertyChanged("AutoCloseMenu");
            }
        }

        #region EventHandlers

        /// <summary>
        /// Attaches at most once per view. The handler is added with handledEventsToo set to true,
        /// so clicks that other controls have already handled still reach
        /// OnVisualRootMouseLeftButtonDown.
        /// </summary>
        void AddGlobalLeftButtonDownHandler()
        {
            if (autoHideGlobalHandleAdded)
                return;

            if (rootMouseLeftButtonDown != null)
            {
                rootMouseLeftButtonDown.Detach();
                rootMouseLeftButtonDown = null;
            }
            rootMouseLeftButtonDown = new WeakEventListener<ContextMenuView, object, RoutedEventArgs>(this);
            rootMouseLeftButtonDown.OnEventAction = (instance, source, eventArgs) => instance.OnVisualRootMouseLeftButtonDown(source, eventArgs);
            rootMouseLeftButtonDown.OnDetachAction = (weakEventListener) => Application.Current.RootVisual.MouseLeftButtonDown -= weakEventListener.OnEvent;
            Application.Current.RootVisual.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(rootMouseLeftButtonDown.OnEvent), true);

            autoHideGlobalHandleAdded = true;
        }

        /// <summary>
        /// Counterpart called from Hide; does nothing unless a handler was added.
        /// </summary>
        void RemoveGlobalLeftButtonDownHandler()
        {
            if (!autoHideGlobalHandleAdded)
                return;

            if (rootMouseLeftButtonDown != null)
            {
                rootMouseLeftButtonDown.Detach();
                rootMouseLeftButtonDown = null;
            }

            autoHideGlobalHandleAdded = false;
        }

        /// <summary>
        /// Lists this menu and each open submenu below it by following child links; a click whose
        /// source IsChildOf reports as inside any of them is ignored. Any other click hides an
        /// auto-hide menu, or otherwise only closes submenus and clears the hover.
        /// </summary>
        void OnVisualRootMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is UIElement)
            {
                var element = (UIElement)e.OriginalSource;
                var visibleMenus = new List<UIElement>();
                
                for (var context = this; context != null; context = context.child)
                {
                    visibleMenus.Add(context);
                }

                foreach (UIElement visibleMenu in visibleMenus)
                    if (element.IsChildOf(visibleMenu))
                        return;
            }

            if (AutoHideMenu)
                Hide();
            else
            {
                HideChildMenu();
                ItemHovered(null);
            }
        }

        #endregion

        /// <summary>
        /// Raised by ItemSelected and, for submenu clicks, by OnChildItemClick with this menu as
        /// sender.
        /// </summary>
        public event Action<ContextMenuView, ContextMenuItem> MenuItemClicked;

        public event Action<ContextMenuView> MenuClosedFromButton;

        /// <summary>
        /// Raised at the end of Hide for popup-hosted menus.
        /// </summary>
        public event EventHandler MenuHidden;

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Creates the shared popup once and hooks the root visual's LayoutUpdated at the same
        /// moment, so that hook is attached only once.
        /// </summary>
        static void InitializePopup()
        {
            if (menuHolder != null)
                return;

            menuHolder = new Popup();
            ((FrameworkElement)Application.Current.RootVisual).LayoutUpdated += OnLayoutUpdated;
        }

        /// <summary>
        /// On each layout pass of the root visual, repositions the root menu held by the shared
        /// popup so it follows its anchor; its submenus follow through UpdateTransform passing the
        /// call down.
        /// </summary>
        static void OnLayoutUpdated(object sender, EventArgs e)
        {
            if (menuHolder == null || menuHolder.Child == null || !(menuHolder.Child is ContextMenuView))
                return;

            ((ContextMenuView)menuHolder.Child).UpdateTransform();
        }

        public void Show()
        {
            // Hide disposes the view, so a view that has been hidden cannot be shown again.
            if (disposed)
                throw new InvalidOperationException("You can only show a context menu view once!");

            // A root menu with no logical parent first closes whichever root menu occupies the
            // shared popup.
            if (this.Parent == null)
            {
                if (parent == null)
                    HideMenu();
            }

            AddGlobalLeftButtonDownHandler();

            Popup holder;

            // A root menu already in a visual tree is shown in place: made visible, given its
            // states, and repositioned on each of its own layout passes; the popup handling below
            // is skipped.
            if (parent == null)
            {

                if (VisualTreeHelper.GetParent(this) != null)
                {
                    OnPropertyChanged("IsShown");
                    OnPropertyChanged("IsHidden");

                    this.Visibility = Visibility.Visible;
                    RefreshVisualStyle();
                    EventHandler utHandler = null;
                    utHandler = (object s, EventArgs a) =>
                    {
                        this.UpdateTransform();
                    };
                    this.LayoutUpdated += utHandler;
                    return;
                }

                // Only popup root menus start placeholder loading, and it starts again on each
                // such Show.
                LoadAsyncItems();
                InitializePopup();
                holder = menuHolder;
            }
            else
            {
                if (selfPopup == null)
                    selfPopup = new Popup();

                holder = selfPopup;
            }

            // A popup not yet in the tree is added to the first Panel found by a depth-first walk
            // from the root visual; children are pushed in index order, so the last child of each
            // element is searched first.
            if (VisualTreeHelper.GetParent(holder) == null)
            {
                var stack = new Stack<DependencyObject>();
                stack.Push(Application.Current.RootVisual);

                while (stack.Count > 0)
                {
                    var item = stack.Pop();

                    if (item == null)
                        continue;

                    if (item is Panel)
                    {
                        ((Panel)item).Children.Add(holder);
                        break;
                    }

                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(item); i++)
                        stack.Push(VisualTreeHelper.GetChild(item, i));
                }
            }

            // Clears the popup before assigning this view, detaching whatever menu it held.
            if (holder.Child != null)
                holder.Child = null;

            holder.Child = this;

            // Overrides are decided and the view positioned before IsOpen is set, so the popup
            // opens in place; the notifications that follow announce the runtime values the
            // getters now return.
            SetRuntimeOverrides();
            UpdateTransform();

            holder.IsOpen = true;

            OnPropertyChanged("IsShown");
            OnPropertyChanged("IsHidden");
            FireRuntimePropertyChangedEvents();
        }

        /// <summary>
        /// Top-level placeholders only; each loads its items asynchronously and
        /// OnPlaceholderItemsLoaded swaps them in.
        /// </summary>
        void LoadAsyncItems()
        {
            foreach (ContextMenuItem item in rootItem.Items)
                if (item is ContextMenuPlaceholderItem)
                {
                    var placeholder = (ContextMenuPlaceholderItem)item;
                    placeholder.ItemsLoaded += OnPlaceholderItemsLoaded;
                    placeholder.LoadAsync();
                }
        }

        /// <summary>
        /// Replaces the placeholder's view in Presenter with views for the loaded items at the same
        /// position. Inserting in reverse at one index keeps their order: items a, b, c for a
        /// placeholder at index 2 end up at 2, 3 and 4. A placeholder not found leaves the panel as
        /// it is; null items just remove it.
        /// </summary>
        void OnPlaceholderItemsLoaded(ContextMenuPlaceholderItem sender, ContextMenuItem[] items)
        {
            int i;
            for (i = 0; i < presenter.Children.Count; i++)
                if (presenter.Children[i] is ContextMenuItemView &&
                    ((ContextMenuItemView)presenter.Children[i]).ItemData == sender)
                    break;

            if (i >= presenter.Children.Count)
                return;

            presenter.Children.RemoveAt(i);
            foreach (ContextMenuItem item in (items ?? new ContextMenuItem[0]).Reverse())
            {
                presenter.Children.Insert(i, new ContextMenuItemView(this, item));
            }
        }

        /// <summary>
        /// Anchors to the component's right edge (right offset 0), puts the menu's left edge there
        /// centred vertically, and shows the left connector; setting one connector clears the
        /// others.
        /// </summary>
        public void ShowAtRight(UIElement component)
        {
            StickTo = GlobalRelativePoint.Create(component, Double.NaN, Double.NaN, 0, Double.NaN);

            HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            VerticalAlignment = System.Windows.VerticalAlignment.Center;
            HasLeftConnector = true;

            Show();
        }

        /// <summary>
        /// Mirror of ShowAtRight: anchors to the left edge and aligns the menu's right edge to it,
        /// with a right connector.
        /// </summary>
        public void ShowAtLeft(UIElement component)
        {
            StickTo = GlobalRelativePoint.Create(component, 0, Double.NaN, Double.NaN, Double.NaN);

            HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            VerticalAlignment = System.Windows.VerticalAlignment.Center;
            HasRightConnector = true;

            Show();
        }

        /// <summary>
        /// Anchors to the top edge and places the menu above it, centred horizontally, with a
        /// bottom connector.
        /// </summary>
        public void ShowAtTop(UIElement component)
        {
            StickTo = GlobalRelativePoint.Create(component, Double.NaN, 0, Double.NaN, Double.NaN);

            HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            HasBottomConnector = true;

            Show();
        }

        /// <summary>
        /// Anchors to the bottom edge and places the menu below it, centred horizontally, with a
        /// top connector.
        /// </summary>
        public void ShowAtBottom(UIElement component)
        {
            StickTo = GlobalRelativePoint.Create(component, Double.NaN, Double.NaN, Double.NaN, 0);

            HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            HasTopConnector = true;

            Show();
        }

        // Position adjustment to fit in bounds

        void SetRuntimeOverrides()
        {
            // Runs only for popup-hosted menus with an anchor. If the configured placement fits
            // the root visual, all overrides stay null. With a side connector the menu is flipped
            // horizontally without a second fit test, and with a top or bottom connector
            // vertically. Without connectors it tries a horizontal, then a vertical, then a
            // combined mirror, keeping the first that fits, and keeps the configured placement
            // when none does.
            if (StickTo == null || VisualTreeHelper.GetParent(this) != null)
                return;

            Rect area = Rect.Empty;
            try
            {
                // Measuring fills DesiredSize, which ComputeMenuPosition needs; any failure while
                // reading the root size or measuring leaves the overrides untouched.
                area = new Rect(new Point(0, 0), Application.Current.RootVisual.RenderSize);
                Measure(new Size(area.Width, area.Height));
            }
            catch { return; }

            // Cleared so values from an earlier Show do not carry over.
            runtimeHasBottomConnector = null;
            runtimeHasLeftConnector = null;
            runtimeHasRightConnector = null;
            runtimeHasTopConnector = null;
            runtimeHorizontalAlignment = null;
            runtimeVerticalAlignment = null;
            runtimeStick = null;
            runtimeCorners = null;
            runtimeTitleCorners = null;

            double left, top;
            if (ComputeMenuPosition(stick, HorizontalAlignment, VerticalAlignment,
                hasRightConnector, hasTopConnector, hasLeftConnector, hasBottomConnector, area, out left, out top))
                return;

            // Example: an overflowing menu with a right connector and Right alignment becomes one
            // with a left connector and Left alignment, a mirrored anchor and mirrored corners.
            if (hasRightConnector || hasLeftConnector)
            {
                runtimeHasLeftConnector = !hasLeftConnector;
                runtimeHasRightConnector = !hasRightConnector;
                runtimeHorizontalAlignment = ReverseAlignment(HorizontalAlignment);
                runtimeStick = ReverseGlobalPoint(stick, true, false);
                runtimeCorners = ReverseCorners(menuCorners, true, false);
                runtimeTitleCorners = GetTitleCorners((Corners)runtimeCorners);
            }
            else if (hasBottomConnector || hasTopConnector)
            {
                runtimeHasTopConnector = !hasTopConnector;
                runtimeHasBottomConnector = !hasBottomConnector;
                runtimeVerticalAlignment = ReverseAlignment(VerticalAlignment);
                runtimeStick = ReverseGlobalPoint(stick, false, true);
                runtimeCorners = ReverseCorners(menuCorners, false, true);
                runtimeTitleCorners = GetTitleCorners((Corners)runtimeCorners);
            }
            else
            {
                if ((HorizontalAlignment == HorizontalAlignment.Left || HorizontalAlignment == HorizontalAlignment.Right) &&
                    ComputeMenuPosition(ReverseGlobalPoint(stick, true, false),
                        ReverseAlignment(HorizontalAlignment), VerticalAlignment,
                        false, false, false, false, area, out left, out top))
                {
                    runtimeStick = ReverseGlobalPoint(stick, true, false);
                    runtimeHorizontalAlignment = ReverseAlignment(HorizontalAlignment);
                    runtimeCorners = ReverseCorners(menuCorners, true, false);
                    runtimeTitleCorners = GetTitleCorners((Corners)runtimeCorners);
                }
                else if ((VerticalAlignment == VerticalAlignment.Bottom || VerticalAlignment == VerticalAlignment.Top) &&
                    ComputeMenuPosition(ReverseGlobalPoint(stick, false, true),
                    HorizontalAlignment, ReverseAlignment(VerticalAlignment),
                        false, false, false, false, area, out left, out top))
                {
                    runtimeStick = ReverseGlobalPoint(stick, false, true);
                    runtimeVerticalAlignment = ReverseAlignment(VerticalAlignment);
                    runtimeCorners = ReverseCorners(menuCorners, false, true);
                    runtimeTitleCorners = GetTitleCorners((Corners)runtimeCorners);
                }
                else if ((HorizontalAlignment == HorizontalAlignment.Left || HorizontalAlignment == HorizontalAlignment.Right) &&
                    (VerticalAlignment == VerticalAlignment.Bottom || VerticalAlignment == VerticalAlignment.Top) &&
                    ComputeMenuPosition(ReverseGlobalPoint(stick, true, true),
                        ReverseAlignment(HorizontalAlignment), ReverseAlignment(VerticalAlignment),
                        false, false, false, false, area, out left, out top))
                {
                    runtimeStick = ReverseGlobalPoint(stick, true, true);
                    runtimeHorizontalAlignment = ReverseAlignment(HorizontalAlignment);
                    runtimeVerticalAlignment = ReverseAlignment(VerticalAlignment);
                    runtimeCorners = ReverseCorners(menuCorners, true, true);
                    runtimeTitleCorners = GetTitleCorners((Corners)runtimeCorners);
                }
            }
        }

        /// <summary>
        /// Announces only the overridden connector and corner properties, now that IsShown makes
        /// their getters return the runtime values.
        /// </summary>
        void FireRuntimePropertyChangedEvents()
        {
            if (runtimeHasBottomConnector != null) OnPropertyChanged("HasBottomConnector");
            if (runtimeHasLeftConnector != null) OnPropertyChanged("HasLeftConnector");
            if (runtimeHasRightConnector != null) OnPropertyChanged("HasRightConnector");
            if (runtimeHasTopConnector != null) OnPropertyChanged("HasTopConnector");
            if (runtimeCorners != null) OnPropertyChanged("MenuCorners");
            if (runtimeTitleCorners != null) OnPropertyChanged("TitleCorners");
        }

        /// <summary>
        /// Mirrors rounded corners: horizontally the left and right corners swap, vertically the
        /// top and bottom ones. With both flags a corner is set if either mirror sets it, so
        /// TopRight alone gives TopLeft and BottomRight. Example: the submenu's TopRight,
        /// BottomLeft and BottomRight mirrored horizontally give TopLeft, BottomRight and
        /// BottomLeft.
        /// </summary>
        static Corners ReverseCorners(Corners corners, bool horizontally, bool vertically)
        {
            Corners reversed = Corners.None;

            if (((corners & Corners.UseBottomLeft) == Corners.UseBottomLeft && vertically) || ((corners & Corners.UseTopRight) == Corners.UseTopRight && horizontally))
                reversed |= Corners.UseTopLeft;

            if (((corners & Corners.UseBottomRight) == Corners.UseBottomRight && vertically) || ((corners & Corners.UseTopLeft) == Corners.UseTopLeft && horizontally))
                reversed |= Corners.UseTopRight;

            if (((corners & Corners.UseTopRight) == Corners.UseTopRight && vertically) || ((corners & Corners.UseBottomLeft) == Corners.UseBottomLeft && horizontally))
                reversed |= Corners.UseBottomRight;

            if (((corners & Corners.UseTopLeft) == Corners.UseTopLeft && vertically) || ((corners & Corners.UseBottomRight) == Corners.UseBottomRight && horizontally))
                reversed |= Corners.UseBottomLeft;

            return reversed;
        }

        /// <summary>
        /// Keeps only the top corners. Example: TopLeft, BottomLeft and BottomRight give TopLeft.
        /// </summary>
        static Corners GetTitleCorners(Corners menuCorners)
        {
            return menuCorners & (Corners.UseTopLeft | Corners.UseTopRight);
        }

        /// <summary>
        /// Mirrors a relative anchor by swapping opposite offsets and negating them. Example: the
        /// submenu anchor with left NaN, top -2, right -2, bottom NaN mirrored horizontally becomes
        /// left 2, top -2, right NaN, bottom NaN. Other GlobalPoint kinds are returned unchanged.
        /// </summary>
        static GlobalPoint ReverseGlobalPoint(GlobalPoint source, bool horizontally, bool vertically)
        {
            if (source is GlobalRelativePoint)
            {
                var relativePoint = (GlobalRelativePoint)source;
                var offsetLeft = horizontally ? -relativePoint.OffsetRight : relativePoint.OffsetLeft;
                var offsetRight = horizontally ? -relativePoint.OffsetLeft : relativePoint.OffsetRight;

                var offsetTop = vertically ? -relativePoint.OffsetBottom : relativePoint.OffsetTop;
                var offsetBottom = vertically ? -relativePoint.OffsetTop : relativePoint.OffsetBottom;
                return new GlobalRelativePoint(relativePoint.Rectangle, offsetLeft, offsetTop, offsetRight, offsetBottom);
            }

            return source;
        }

        /// <summary>
        /// Swaps Left and Right; Center and Stretch stay as they are.
        /// </summary>
        private static HorizontalAlignment ReverseAlignment(HorizontalAlignment align)
        {
            if (align == HorizontalAlignment.Left)
                return HorizontalAlignment.Right;
            else if (align == HorizontalAlignment.Right)
                return HorizontalAlignment.Left;
            else
                return align;
        }

        /// <summary>
        /// Swaps Top and Bottom; Center and Stretch stay as they are.
        /// </summary>
        private static VerticalAlignment ReverseAlignment(VerticalAlignment align)
        {
            if (align == VerticalAlignment.Top)
                return VerticalAlignment.Bottom;
            else if (align == VerticalAlignment.Bottom)
                return VerticalAlignment.Top;
            else
                return align;
        }

        /// <summary>
        /// Positions the view from the effective anchor, alignments and connectors. With no anchor
        /// or a collapsed view it only forwards to an embedded menu's submenu. An anchor yielding
        /// NaN calls HideMenu, which closes the root menu in the shared popup. Popup-hosted views
        /// are clamped into the root visual and rounded to whole pixels; then the connector offsets
        /// are set and the call passes down to the open submenu.
        /// </summary>
        void UpdateTransform()
        {
            if (StickTo == null || this.Visibility == Visibility.Collapsed)
            {
                if (child != null && VisualTreeHelper.GetParent(this) != null)
                    child.UpdateTransform();

                return;
            }

            Rect area = Rect.Empty;
            try
            {
                area = new Rect(new Point(0, 0), Application.Current.RootVisual.RenderSize);
                Measure(new Size(area.Width, area.Height));
            }
            catch { return; }

            double left, top;
            // The fit result is not used here; the getters supply the runtime overrides, and
            // overflow is handled by the clamp below.
            ComputeMenuPosition(StickTo, ActualHorizontalAlignment, ActualVerticalAlignment,
                HasRightConnector, HasTopConnector, HasLeftConnector, HasBottomConnector, area, out left, out top);

            if (double.IsNaN(left) || double.IsNaN(top))
            {
                HideMenu();
            }
            else
            {
                Popup holder = selfPopup ?? menuHolder;
                if (holder != null && holder.Child == this)
                {
                    // Keeps the menu inside the root visual, with the top-left edge winning when
                    // the menu is larger. Example: width 800, menu width 200 and left 700 give
                    // min(700, 600) = 600; left -30 gives 0.
                    left = Math.Max(area.Left, Math.Min(left, area.Width - DesiredSize.Width));
                    top = Math.Max(area.Top, Math.Min(top, area.Height - DesiredSize.Height));
                }

                RenderTransform = new TranslateTransform()
                {
                    X = Math.Round(left),
                    Y = Math.Round(top),
                };

                if (root != null)
                {
                    // Anchor in the template root's coordinates, centred on the connector.
                    // Example: y 50.3 and ConnectorHeight 10 give 50.3 - 5 + ceil(0.3) = 46.3; y
                    // 50 gives 45.
                    var stickPoint = StickTo.GetPoint(root);
                    double offsetH = stickPoint.Y - Math.Floor(stickPoint.Y);
                    double stickH = stickPoint.Y - ConnectorHeight / 2 + Math.Ceiling(offsetH);
                    ConnectorVerticalOffset = stickH;

                    double offsetW = stickPoint.X - Math.Floor(stickPoint.X);
                    double stickW = stickPoint.X - ConnectorWidth / 2 + Math.Ceiling(offsetW);
                    ConnectorHorizontalOffset = stickW;
                }

                if (child != null)
                    child.UpdateTransform();
            }
        }

        /// <summary>
        /// Returns false when the anchor has no point, with both outputs NaN, or when the placed
        /// rectangle leaves area; otherwise true. Left and top are still computed when it does not
        /// fit, and UpdateTransform uses them then.
        /// </summary>
        bool ComputeMenuPosition(
            GlobalPoint stickTo,
            HorizontalAlignment hAlign, VerticalAlignment vAlign,
            bool hasRightConnector, bool hasTopConnector, bool hasLeftConnector, bool hasBottomConnector,
            Rect area, out double left, out double top)
        {
            Point point = stickTo.GetPoint(Application.Current.RootVisual);

            left = point.X;
            top = point.Y;

            if (double.IsNaN(left) || double.IsNaN(top))    // There is no point calculated to stick to.
            {
                left = top = double.NaN;
                return false;
            }

            // Left or Stretch keeps the anchor as the left edge, while Center and Right shift it
            // by half or all of DesiredSize.Width; vertical alignment works the same with the
            // height.
            if (hAlign == HorizontalAlignment.Center)
                left = left - DesiredSize.Width / 2;
            else if (hAlign == HorizontalAlignment.Right)
                left = left - DesiredSize.Width;

            if (vAlign == VerticalAlignment.Center)
                top = top - DesiredSize.Height / 2;
            else if (vAlign == VerticalAlignment.Bottom)
                top = top - DesiredSize.Height;

            // A side connector shifts a Top-aligned menu up, or a Bottom-aligned one down, by half
            // the connector height; a top or bottom connector shifts Left or Right alignment by
            // half its width. Example: anchor (100, 200), size 150 by 80, Right and Center with a
            // right connector give left -50 and top 160 with no shift, which falls outside an area
            // starting at 0, so false.
            var hasHConnector = hasRightConnector ? true : hasLeftConnector;
            var hasVConnector = hasTopConnector ? true : hasBottomConnector;

            if (hasHConnector && vAlign == VerticalAlignment.Top)
            {
                top = top - ConnectorHeight / 2;
            }
            else if (hasHConnector && vAlign == VerticalAlignment.Bottom)
            {
                top = top + ConnectorHeight / 2;
            }

            if (hasVConnector && hAlign == HorizontalAlignment.Left)
            {
                left = left - ConnectorWidth / 2;
            }
            else if (hasVConnector && hAlign == HorizontalAlignment.Right)
            {
                left = left + ConnectorWidth / 2;
            }

            if (left < area.Left || left + DesiredSize.Width > area.Right || top < area.Top || top + DesiredSize.Height > area.Bottom)
                return false;

            return true;
        }

        /// <summary>
        /// Does nothing unless shown. Submenus, the root visual handler and the hover are dropped
        /// first and the item tree disposed. An embedded root is only collapsed and returns without
        /// IsShown or MenuHidden notifications; a popup view closes its popup, disposes and clears
        /// its child, and raises them.
        /// </summary>
        public void Hide()
        {
            if (!IsShown)
                return;

            HideChildMenu();
            RemoveGlobalLeftButtonDownHandler();
            ItemHovered(null);
            Dispose();

            Popup holder;
            if (parent == null)
            {
                var container = VisualTreeHelper.GetParent(this);
                if (container != null && !(container is Popup))
                {
                    this.Visibility = Visibility.Collapsed;
                    return;
                }

                InitializePopup();
                holder = menuHolder;
            }
            else
            {
                if (selfPopup == null)
                    selfPopup = new Popup();

                holder = selfPopup;
            }

            holder.IsOpen = false;

            if (holder.Child != null)
            {
                if (holder.Child is IDisposable)
                    ((IDisposable)holder.Child).Dispose();

                holder.Child = null;
            }

            // A submenu's own popup is taken out of the panel it was added to, since the view
            // cannot be shown again.
            if (holder == selfPopup)
            {
                var holderPanel = VisualTreeHelper.GetParent(holder) as Panel;
                if (holderPanel != null)
                    holderPanel.Children.Remove(holder);
            }

            OnPropertyChanged("IsShown");
            OnPropertyChanged("IsHidden");
            if (null != MenuHidden)
                MenuHidden(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hides the open submenu, which cascades through its own children, and drops it so the
        /// next hover builds a new one.
        /// </summary>
        void HideChildMenu()
        {
            if (child != null)
            {
                child.Hide();
                child.MenuItemClicked -= OnChildItemClick;
                child = null;
            }
        }

        /// <summary>
        /// Hides the root menu in the shared popup, if any; its submenus, held in their own popups,
        /// close through its Hide.
        /// </summary>
        public static void HideMenu()
        {
            if (menuHolder != null && menuHolder.Child != null && menuHolder.Child is ContextMenuView)
                ((ContextMenuView)menuHolder.Child).Hide();
        }

        /// <summary>
        /// True while any ContextMenuView is the shared popup's child; Hide clears that child, and
        /// IsOpen is not consulted.
        /// </summary>
        public static bool IsMenuVisible
        {
            get
            {
                return menuHolder != null && menuHolder.Child != null && menuHolder.Child is ContextMenuView;
            }
        }

        #region Connector, Offset and arrow colored points

        /// <summary>
        /// Changing either connector size re-runs UpdateTransform, since both the placement and the
        /// connector offsets depend on it.
        /// </summary>
        public static DependencyProperty ConnectorHeightProperty =
            DependencyProperty.Register("ConnectorHeight", typeof(double), typeof(ContextMenuView),
                new PropertyMetadata(OnConnectorSizeChanged));

        public static DependencyProperty ConnectorWidthProperty =
            DependencyProperty.Register("ConnectorWidth", typeof(double), typeof(ContextMenuView),
                new PropertyMetadata(OnConnectorSizeChanged));

        static void OnConnectorSizeChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            if (target is ContextMenuView)
                ((ContextMenuView)target).UpdateTransform();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double ConnectorHeight
        {
            get { return (double)GetValue(ConnectorHeightProperty); }
            set { SetValue(ConnectorHeightProperty, value); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double ConnectorWidth
        {
            get { return (double)GetValue(ConnectorWidthProperty); }
            set { SetValue(ConnectorWidthProperty, value); }
        }

        /// <summary>
        /// Configured connector sides; the setters keep at most one of them true.
        /// </summary>
        bool hasRightConnector = false;
        bool hasLeftConnector = false;
        bool hasTopConnector = false;
        bool hasBottomConnector = false;

        /// <summary>
        /// Turning a side on turns the other three off through their setters, each raising its own
        /// notification; turning it off leaves the others alone. While shown, the getter returns
        /// the runtime override. The other three sides follow the same pattern.
        /// </summary>
        public bool HasRightConnector
        {
            get
            {
                return IsShown && runtimeHasRightConnector != null ? (bool)runtimeHasRightConnector : hasRightConnector;
            }
            set
            {
                if (hasRightConnector == value)
                    return;

                hasRightConnector = value;

                OnPropertyChanged("HasRightConnector");

                if (hasRightConnector)
                {
                    HasTopConnector = false;
                    HasBottomConnector = false;
                    HasLeftConnector = false;
                }
            }
        }

        public bool HasLeftConnector
        {
            get
            {
                return IsShown && runtimeHasLeftConnector != null ? (bool)runtimeHasLeftConnector : hasLeftConnector;
            }
            set
            {
                if (hasLeftConnector == value)
                    return;

                hasLeftConnector = value;

                OnPropertyChanged("HasLeftConnector");

                if (hasLeftConnector)
                {
                    HasTopConnector = false;
                    HasBottomConnector = false;
                    HasRightConnector = false;
                }
            }
        }

        public bool HasTopConnector
        {
            get
            {
                return IsShown && runtimeHasTopConnector != null ? (bool)runtimeHasTopConnector : hasTopConnector;
            }
            set
            {
                if (hasTopConnector == value)
                    return;

                hasTopConnector = value;

                OnPropertyChanged("HasTopConnector");

                if (hasTopConnector)
                {
                    HasLeftConnector = false;
                    HasBottomConnector = false;
                    HasRightConnector = false;
                }
            }
        }

        public bool HasBottomConnector
        {
            get
            {
                return IsShown && runtimeHasBottomConnector != null ? (bool)runtimeHasBottomConnector : hasBottomConnector;
            }
            set
            {
                if (hasBottomConnector == value)
                    return;

                hasBottomConnector = value;

                OnPropertyChanged("HasBottomConnector");

                if (hasBottomConnector)
                {
                    HasLeftConnector = false;
                    HasTopConnector = false;
                    HasRightConnector = false;
                }
            }
        }

        /// <summary>
        /// Position of the connector along the menu's edge, computed by UpdateTransform; the
        /// vertical one moves the left and right connectors along Y, the horizontal one the top and
        /// bottom connectors along X.
        /// </summary>
        double connectorVerticalOffset = 0;
        double connectorHorizontalOffset = 0;

        public double ConnectorVerticalOffset
        {
            [EditorBrowsable(EditorBrowsableState.Never)]
            get { return connectorVerticalOffset; }
            private set
            {
                if (connectorVerticalOffset == value)
                    return;

                connectorVerticalOffset = value;
                if (rightConnectorTranslate != null)
                    rightConnectorTranslate.Y = connectorVerticalOffset;
                if (leftConnectorTranslate != null)
                    leftConnectorTranslate.Y = connectorVerticalOffset;

                OnPropertyChanged("ConnectorVerticalOffset");
            }
        }

        public double ConnectorHorizontalOffset
        {
            [EditorBrowsable(EditorBrowsableState.Never)]
            get { return connectorHorizontalOffset; }
            private set
            {
                if (connectorHorizontalOffset == value)
                    return;

                connectorHorizontalOffset = value;
                if (topConnectorTranslate != null)
                    topConnectorTranslate.X = connectorHorizontalOffset;
                if (bottomConnectorTranslate != null)
                    bottomConnectorTranslate.X = connectorHorizontalOffset;

                OnPropertyChanged("ConnectorHorizontalOffset");
            }
        }

        #endregion

        #endregion

        #region Internals

        /// <summary>
        /// Index among all of rootItem.Items, secondary items included, or -1 when Items is null or
        /// the item is absent.
        /// </summary>
        internal int IndexOf(ContextMenuItem item)
        {
            if (rootItem.Items == null)
                return -1;

            return rootItem.Items.IndexOf(item);
        }

        /// <summary>
        /// With three items, index 0 is first, 2 is last and 1 is inner; a single item is first and
        /// last but not inner.
        /// </summary>
        internal bool IsFirstSibling(ContextMenuItem item)
        {
            var index = IndexOf(item);
            return index == 0;
        }

        internal bool IsLastSibling(ContextMenuItem item)
        {
            var index = IndexOf(item);
            return index == rootItem.Items.Count - 1;
        }

        internal bool IsInnerSibling(ContextMenuItem item)
        {
            var index = IndexOf(item);
            return index > 0 && index < rootItem.Items.Count - 1;
        }

        #endregion

        bool disposed = false;

        /// <summary>
        /// Disposes rootItem and every descendant through an explicit depth-first stack, skipping
        /// null items, and marks the view so Show refuses it afterwards; a second call does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            var stack = new Stack<ContextMenuItem>();
            stack.Push(rootItem);

            while (stack.Count > 0)
            {
                var item = stack.Pop();

                if (item == null)
                    continue;

                foreach (ContextMenuItem subItem in item.Items)
                    stack.Push(subItem);

                item.Dispose();
            }

            disposed = true;
        }
    }
}
