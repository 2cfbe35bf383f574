/*
 * Holds view-model state for a colour-picker UI, with a picker, a dialog of three panels (solid
 * colour, gradient, theme brush), tab flags, a gradient dialog and theme data arrays. Each model
 * gets a random 32-character hex InstanceId from a GUID with its hyphens removed, and builds its
 * event names by appending that id, so every instance has its own event names. ColorDialogModel
 * creates its three panels and three tabs in its constructor and passes its own InstanceId as
 * their ParentInstanceId. Its Show* setters then push visibility and option flags down into those
 * children.
 */
using System;
using System.Drawing;
using TorveNor.ServiceLayer.Services.Theme;
using Decisions.Silverlight.UI.Utilities;

namespace ZalvoVia.Mvc.Host.Helpers
{
    /// <summary>
    /// Settings for one colour-picker control; the parameterless constructor enables colour,
    /// gradient and brush picking, while ShowClearButton stays false.
    /// </summary>
    public class ColorPickerModel 
    {
        public DesignerColor Color { get; set; }
        public string ParentInstanceId { get; set; }
        public string InstanceId { get; set; }
        public bool PickColor { get; set; }
        public bool PickGradient { get; set; }
        public bool PickBrush { get; set; }
        public bool ShowClearButton { get; set; }

        /// <summary>
        /// Unique per instance because it ends with InstanceId; stays empty only if a constructor
        /// is bypassed.
        /// </summary>
        public string ValueChangedEventName = string.Empty;

        public ColorPickerModel()
        {
            PickColor =  PickGradient =  PickBrush = true;
            InstanceId = Guid.NewGuid().ToString().Replace("-", "");
            ValueChangedEventName = "ColorPickerModelValueChangedEvent_" + InstanceId.Replace("-", "");
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the id and event name exist before the
        /// parent id and colour are stored.
        /// </summary>
        public ColorPickerModel(string parentInstanceId, DesignerColor color):this()
        {
            ParentInstanceId = parentInstanceId;
            Color = color;
        }

    }

    /// <summary>
    /// Dialog state that owns one panel model and one TabItem per mode (colour, gradient, theme);
    /// the Show* properties keep a panel and its tab in step.
    /// </summary>
    public class ColorDialogModel
    {
        public string ParentInstanceId { get; set; }
        public string InstanceId { get; set; }
        public ColorPanelModel ColorPanel;
        public GradientPanelModel GradientsPanelModel;
        public BrushesPanel BrushesPanel;

        public TabItem TabColors;
        public TabItem TabGradients;
        public TabItem TabTheme;

        private bool showColors;
        /// <summary>
        /// Setting this writes the same value to ColorPanel.IsVisible and TabColors.IsVisible. The
        /// getter returns only the backing field, so changing the panel or tab directly is not
        /// reflected here. A null panel or tab is skipped rather than throwing.
        /// </summary>
        public bool ShowColors
        {
            get { return showColors; }
            set
            {
                showColors = value;
                if(ColorPanel != null)
                {
                    ColorPanel.IsVisible = value;
                }
                if (TabColors != null)
                {
                    TabColors.IsVisible = value;
                }
                }
        }

        private bool showGradients;
        /// <summary>
        /// Same pattern as ShowColors, applied to the gradient panel and the gradient tab.
        /// </summary>
        public bool ShowGradients 
        {
            get { return showGradients; }
            set
            {
                showGradients = value;
                if (GradientsPanelModel != null)
                {
                    GradientsPanelModel.IsVisible = value;
                }
                if (TabGradients != null)
                {
                    TabGradients.IsVisible = value;
                }
            }
        }

        private bool showBrushes;
        /// <summary>
        /// Same pattern, but for the brushes panel and the tab named TabTheme.
        /// </summary>
        public bool ShowBrushes 
        {
            get { return showBrushes; }
            set
            {
                showBrushes = value;
                if (BrushesPanel != null)
                {
                    BrushesPanel.IsVisible = value;
                }
                if (TabTheme != null)
                {
                    TabTheme.IsVisible = value;
                }
            }
        }

        private bool showRecentColorOption;
        /// <summary>
        /// Forwards to ColorPanel.ShowRecentColors; no tab is involved.
        /// </summary>
        public bool ShowRecentColorOption
        {
            get { return showRecentColorOption; }
            set
            {
                showRecentColorOption = value;
                if (ColorPanel != null)
                {
                    ColorPanel.ShowRecentColors = value;
                }
            }
        }

        /// <summary>
        /// Forwards to GradientsPanelModel.ShowCopyButton when the gradient panel exists.
        /// </summary>
        private bool showGradientsCopyButton;
        public bool ShowGradientsCopyButton
        {
            get { return showGradientsCopyButton; }
            set
            {
                showGradientsCopyButton = value;
                if (GradientsPanelModel != null)
                {
                    GradientsPanelModel.ShowCopyButton = value;
                }
            }
        }

        public bool ShowClearButton;

        public DesignerColor DesignerColor;

        public string SuccessCallBackEventName = string.Empty;
        public string TabChangedEventName = string.Empty;

        /// <summary>
        /// One of "Color", "Gradient" or "Theme", as set by the second constructor; this default
        /// stays when no colour is given.
        /// </summary>
        public string CurrentTabSelected = "Color";

        public ColorDialogModel()
        {
            InstanceId = Guid.NewGuid().ToString().Replace("-", "");
            // The panels receive this dialog's InstanceId as their ParentInstanceId, which links
            // each child back to this dialog.
            ColorPanel = new ColorPanelModel(InstanceId);
            GradientsPanelModel = new GradientPanelModel(InstanceId);
            BrushesPanel = new BrushesPanel(InstanceId);

            TabColors = new TabItem();
            TabGradients = new TabItem();
            TabTheme = new TabItem();

            SuccessCallBackEventName = "ColorDialogSuccessCallbackEvent_" + InstanceId.Replace("-", "");
            TabChangedEventName = "ColorPickerModelTabChangedEvent_" + InstanceId.Replace("-", "");
        }

        /// <summary>
        /// Picks the opening tab from the colour's Type and hands the colour only to the matching
        /// panel. For example, a GRADIENT colour selects "Gradient" and sets
        /// GradientsPanelModel.DesignerColor. RADIAL also selects "Gradient" but gives no panel the
        /// colour.
        /// </summary>
        public ColorDialogModel(string parentInstanceId, DesignerColor designerColor) : this()
        {
            ParentInstanceId = parentInstanceId;
            DesignerColor = designerColor;

            if (DesignerColor != null)
            {
                switch (DesignerColor.Type)
                {
                    case ThemeGradientType.SOLID_COLOR:
                        CurrentTabSelected = "Color";
                        ColorPanel.DesignerColor = designerColor;
                        break;
                    case ThemeGradientType.GRADIENT:
                        CurrentTabSelected = "Gradient";
                        GradientsPanelModel.DesignerColor = designerColor;
                        break;
                    case ThemeGradientType.RADIAL:
                        CurrentTabSelected = "Gradient";
                        break;
                    case ThemeGradientType.THEME:
                        CurrentTabSelected = "Theme";
                        BrushesPanel.DesignerColor = designerColor;
                        break;
                    // Any Type other than the four handled values throws, so the constructor fails
                    // for an unknown type.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

        }
    }

    /// <summary>
    /// State for the solid-colour panel; the selected colour and ARGB strings start empty and the
    /// flags start false.
    /// </summary>
    public class ColorPanelModel
    {
        public string ParentInstanceId { get; set; }
        public string InstanceId { get; set; }

        public bool ShowColorsPallete;
        public bool ShowCustomColors;
        public bool ShowRecentColors;

        public Color Color;
        public DesignerColor DesignerColor;
        public bool IsVisible;

        public string ColorPanelColorSelectedEventName = string.Empty;

        public string SelectedColor = string.Empty;
        public string SelectedColorOpacity = string.Empty;
        public string ARGB = string.Empty;

        /// <summary>
        /// Runs the parameterless constructor first, so InstanceId and the event name are already
        /// set.
        /// </summary>
        public ColorPanelModel(string parentInstanceId) : this()
        {
            ParentInstanceId = parentInstanceId;
        }

        public ColorPanelModel()
        {
            InstanceId = Guid.NewGuid().ToString().Replace("-", "");
            ColorPanelColorSelectedEventName = "ColorPanelColorSelectedEvent_" + InstanceId;
        }
    }

    /// <summary>
    /// State for the gradient panel, including a default gradient used as the starting value.
    /// </summary>
    public class GradientPanelModel
    {
        public string ParentInstanceId { get; set; }
        public string GradientDialogInstanceId { get; set; }
        public string InstanceId { get; set; }
        public DesignerColor DesignerColor;
        public DesignerColor InitialDesignerColor;
        public bool ShowCopyButton;
        public bool IsVisible;

        public string GradientPanelColorChangedEventName = string.Empty;

        /// <summary>
        /// Only this constructor sets the changed-event name, and it must run after this() so that
        /// InstanceId is already assigned. A panel built with the parameterless constructor keeps
        /// an empty event name.
        /// </summary>
        public GradientPanelModel(string parentInstanceId) : this()
        {
            ParentInstanceId = parentInstanceId;
            GradientPanelColorChangedEventName = "GradientPanelColorChangedEvent_" + InstanceId;
        }

        public GradientPanelModel()
        {
            // Default left-to-right gradient: white at offset 0.0 fading to black at offset 1.0.
            InitialDesignerColor = new DesignerColor()
            {
                Type = ThemeGradientType.GRADIENT,
                GradientDirection = DesignerGradientDirection.LeftToRight,
                GradientDefinition = new[]
                {
                    new DesignerGradient()
                    {
                        Color = "#FFFFFF",
                        Offset = 0.0d,
                    },
                    new DesignerGradient()
                    {
                        Color = "#000000",
                        Offset = 1.0d,
                    }
                }
            };

            InstanceId = Guid.NewGuid().ToString().Replace("-", "");
            // A second GUID, separate from InstanceId and made in the same hyphen-free form.
            GradientDialogInstanceId = Guid.NewGuid().ToString().Replace("-", "");
        }
    }

    public class BrushesPanel
    {
        public string ParentInstanceId { get; set; }
        public string InstanceId { get; set; }
        public DesignerColor LastDesignerColor;
        public DesignerColor DesignerColor;
        public bool IsVisible;

        public string BrushesPanelColorChangedEventName = string.Empty;

        public BrushesPanel(string parentInstanceId):this()
        {
            ParentInstanceId = parentInstanceId;
        }

        /// <summary>
        /// Private, so code outside this class must go through the constructor that takes a parent
        /// id.
        /// </summary>
        private BrushesPanel()
        {
            InstanceId = Guid.NewGuid().ToString().Replace("-", "");
            BrushesPanelColorChangedEventName = "BrushesPanelColorChangedEvent_" + InstanceId;
        }
    }

    public class TabItem
    {
        public bool IsVisible;
        public bool IsSelected;
    }

    /// <summary>
    /// The event name uses the same "ColorDialogSuccessCallbackEvent_" prefix as ColorDialogModel,
    /// so an instanceId equal to a ColorDialogModel's InstanceId gives the same name. A null
    /// instanceId throws at Replace.
    /// </summary>
    public class GradientDialogModel
    {
        public string ParentInstanceId { get; set; }
        public string InstanceId { get; set; }
        public string SuccessCallBackEventName = string.Empty;

        public GradientDialogModel(string instanceId, string parentInstanceId)
        {
            this.InstanceId = instanceId;
            this.ParentInstanceId = parentInstanceId;
            SuccessCallBackEventName = "ColorDialogSuccessCallbackEvent_" + InstanceId.Replace("-", "");
        }
    }

    /// <summary>
    /// Theme gradients, colours and brushes grouped together; each array stays null until assigned.
    /// </summary>
    public class ThemeDataForJs
    {
        public ThemeGradient[] ThemeGradients = null;
        public ThemeColor[] ThemeColors = null;
        public ThemeBrush[] ThemeBrushes = null;
    }
    
}
