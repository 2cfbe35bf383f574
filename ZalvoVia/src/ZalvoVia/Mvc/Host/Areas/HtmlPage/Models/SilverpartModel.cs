/*
 * Works out how a silverpart is displayed and builds the CSS style strings for it. Each setting
 * the part itself defines wins; any setting left null falls back to the portal-wide default for
 * the part's type. The constructor stores the model, position and part, then calls InitializeModel
 * to settle the display flags, title and margins, then SetStyling to turn them into header,
 * section, child and outer style strings and to shrink the requested size by the margins. That
 * order is required, because SetStyling reads HideTitleBar, HasSmallTitlebar, IsTransparent,
 * HasDarkTheme and the margin fields that InitializeModel fills. GetMargins is static, so margins
 * can be computed without building a model.
 */
using System;
using System.Linq;
using TorveNor.ServiceLayer.Services.ContextData;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Utilities;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Portal;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// View data for one silverpart. Its public fields hold the settled values and style strings
    /// after construction, and nothing changes them later inside this class.
    /// </summary>
    public class SilverpartModel
    {
        /// <summary>
        /// Read only by GetTitle, for its FolderId. It stays null when the constructor receives a
        /// null model.
        /// </summary>
        SilverlightComponentModel Model;
        /// <summary>
        /// Combined side flags. The constructor always overwrites this value, and SetStyling tests
        /// each flag to choose the outer or inner margin for that side.
        /// </summary>
        SilverFormComponentPosition Position = 
            SilverFormComponentPosition.Left | 
            SilverFormComponentPosition.Right | 
            SilverFormComponentPosition.Top | 
            SilverFormComponentPosition.Bottom;
        SilverPart SilverPart;

        /// <summary>
        /// Starts as overflow hidden. SetStyling appends the margin shorthand and, when the part
        /// asks for them, min and max size limits.
        /// </summary>
        public string style = "overflow:hidden;";
        /// <summary>
        /// Gets height 100% for forms and background transparent for transparent parts.
        /// </summary>
        public string sectionStyle = String.Empty;
        public string headerStyle = String.Empty;
        /// <summary>
        /// Gets the same theme background style as the header when the part is not transparent.
        /// </summary>
        public string childStyle = String.Empty;

        /// <summary>
        /// These flags stay false when there is no part or no portal settings, because
        /// InitializeModel then returns before setting them.
        /// </summary>
        public bool HasDarkTheme;
        public bool ActionsAsIcons;
        public bool ShowShadow;
        public bool HideTitleBar;
        public bool ActionsOnTitlebar;
        public bool HasSmallTitlebar;
        public bool HideActionMenu;
        public bool IsClosable;
        public bool IsCollapsable;
        public bool IsCollapsed;
        public bool IsBorderVisible;
        public bool IsTransparent;
        public string Title;
        /// <summary>
        /// The outer margins apply on sides whose flag is set in Position, and the inner margins
        /// apply on the others. All four stay zero when GetMargins finds no part, no settings or a
        /// type outside the four it handles.
        /// </summary>
        public int VerticalInnerMargin;
        public int VerticalOuterMargin;
        public int HorizontalOuterMargin;
        public int HorizontalInnerMargin;
        /// <summary>
        /// Copied from the part, then reduced in SetStyling by each positive margin.
        /// </summary>
        public double RequestedHeight;
        public double RequestedWidth;

        /// <summary>
        /// Stays BaseContent when no part is given.
        /// </summary>
        public SilverPartType SilverPartType = SilverPartType.BaseContent;

        

        public SilverpartModel(SilverlightComponentModel model, SilverPart silverPart, SilverFormComponentPosition position, bool isForm = false){
            if (model != null){
                Model = model;
            }

            Position = position;
            SilverPart = silverPart;

            // Appended before SetStyling runs, so a transparent form's section style reads height
            // 100% followed by background transparent.
            if (isForm){
                sectionStyle += "height:100%;";
            }

            // Must run before SetStyling, which depends on the flags, theme and margins set here.
            InitializeModel();
            
            SetStyling();
        }

        /// <summary>
        /// Does nothing when SilverPart is null, so every field keeps its declared default.
        /// </summary>
        private void InitializeModel(){
            if (SilverPart != null){
                SilverPartType = SilverPart.SilverPartType;
                Title = SilverPart.Title;                
                RequestedWidth = SilverPart.RequestedWidth;
                RequestedHeight = SilverPart.RequestedHeight;

                // Type, title and size are copied before this lookup. If the portal settings are
                // missing, the method returns here: all flags stay false, the margins stay zero
                // and Title keeps the part's raw title.
                PortalSettings silverPartDefaults = ServerCache.GetPortalSettings();
                if (silverPartDefaults == null) return;
                // Each block below follows the same rule. A null part setting means the portal
                // default for the part's type is used, and a type outside BaseContent, Container,
                // Child and Chromeless leaves the flag false.
                if (SilverPart.HasDarkTheme == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) HasDarkTheme = silverPartDefaults.SilverPartBaseHasDarkTheme;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) HasDarkTheme = silverPartDefaults.SilverPartContainerHasDarkTheme;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) HasDarkTheme = silverPartDefaults.SilverPartChildHasDarkTheme;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) HasDarkTheme = silverPartDefaults.SilverPartChromelessHasDarkTheme;
                }
                else{
                    HasDarkTheme = SilverPart.HasDarkTheme.Value;
                }

                if (SilverPart.HideActionMenu == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) HideActionMenu = silverPartDefaults.SilverPartBaseHideActionMenu;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) HideActionMenu = silverPartDefaults.SilverPartContainerHideActionMenu;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) HideActionMenu = silverPartDefaults.SilverPartChildHideActionMenu;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) HideActionMenu = silverPartDefaults.SilverPartChromelessHideActionMenu;
                }
                else{
                    HideActionMenu = SilverPart.HideActionMenu.Value;
                }

                if (SilverPart.ActionsAsIcons == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) ActionsAsIcons = silverPartDefaults.SilverPartBaseShowActionsAsIcons;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) ActionsAsIcons = silverPartDefaults.SilverPartContainerShowActionsAsIcons;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) ActionsAsIcons = silverPartDefaults.SilverPartChildShowActionsAsIcons;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) ActionsAsIcons = silverPartDefaults.SilverPartChromelessShowActionsAsIcons;
                }
                else{
                    ActionsAsIcons = SilverPart.ActionsAsIcons.Value;
                }

                if (SilverPart.HideTitleBar == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) HideTitleBar = silverPartDefaults.SilverPartBaseHideHeader;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) HideTitleBar = silverPartDefaults.SilverPartContainerHideHeader;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) HideTitleBar = silverPartDefaults.SilverPartChildHideHeader;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) HideTitleBar = silverPartDefaults.SilverPartChromelessHideHeader;
                }
                else{
                    HideTitleBar = SilverPart.HideTitleBar.Value;
                }

                // The title is resolved through GetTitle only when the title bar is visible. When
                // it is hidden, Title keeps the part's own title.
                if (!HideTitleBar){
                    Title = GetTitle();
                }

                if (SilverPart.HasSmallTitleBar == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) HasSmallTitlebar = silverPartDefaults.SilverPartBaseSmallTitle;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) HasSmallTitlebar = silverPartDefaults.SilverPartContainerSmallTitle;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) HasSmallTitlebar = silverPartDefaults.SilverPartChildSmallTitle;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) HasSmallTitlebar = silverPartDefaults.SilverPartChromelessSmallTitle;
                }
                else{
                    HasSmallTitlebar = SilverPart.HasSmallTitleBar.Value;
                }

                if (SilverPart.ActionsOnTitlebar == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) ActionsOnTitlebar = silverPartDefaults.SilverPartBaseShowActionsOnHeader;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) ActionsOnTitlebar = silverPartDefaults.SilverPartContainerShowActionsOnHeader;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) ActionsOnTitlebar = silverPartDefaults.SilverPartChildShowActionsOnHeader;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) ActionsOnTitlebar = silverPartDefaults.SilverPartChromelessShowActionsOnHeader;
                }
                else{
                    ActionsOnTitlebar = SilverPart.ActionsOnTitlebar.Value;
                }

                if (SilverPart.IsSilverPartClosable == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) IsClosable = silverPartDefaults.SilverPartBaseIsClosable;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) IsClosable = silverPartDefaults.SilverPartContainerIsClosable;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) IsClosable = silverPartDefaults.SilverPartChildIsClosable;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) IsClosable = silverPartDefaults.SilverPartChromelessIsClosable;
                }
                else{
                    IsClosable = SilverPart.IsSilverPartClosable.Value;
                }

                if (SilverPart.IsSilverPartCollapsable == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) IsCollapsable = silverPartDefaults.SilverPartBaseIsCollapsable;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) IsCollapsable = silverPartDefaults.SilverPartContainerIsCollapsable;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) IsCollapsable = silverPartDefaults.SilverPartChildIsCollapsable;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) IsCollapsable = silverPartDefaults.SilverPartChromelessIsCollapsable;
                }
                else{
                    IsCollapsable = SilverPart.IsSilverPartCollapsable.Value;
                }

                // Unlike the other flags, collapsed state has no portal default and is copied
                // directly.
                IsCollapsed = SilverPart.IsCollapsed;

                if (SilverPart.IsTransparent == null){
                    if (SilverPart.SilverPartType == SilverPartType.BaseContent) IsTransparent = silverPartDefaults.SilverPartBaseIsTransparent;
                    else if (SilverPart.SilverPartType == SilverPartType.Container) IsTransparent = silverPartDefaults.SilverPartContainerIsTransparent;
                    else if (SilverPart.SilverPartType == SilverPartType.Child) IsTransparent = silverPartDefaults.SilverPartChildIsTransparent;
                    else if (SilverPart.SilverPartType == SilverPartType.Chromeless) IsTransparent = silverPartDefaults.SilverPartChromelessIsTransparent;
                }
                else{
                    IsTransparent = SilverPart.IsTransparent.Value;
                }

                  
                // The settings already fetched are passed in, so GetMargins does not look them up
                // again.
                GetMargins(SilverPart, silverPartDefaults, out VerticalInnerMargin, out VerticalOuterMargin, out HorizontalOuterMargin, out HorizontalInnerMargin);
            }
        }


        /// <summary>
        /// All four outputs are zeroed first, so a null part, missing settings or an unmatched type
        /// yields zero margins. When portalSetting is null, the settings come from ServerCache
        /// instead.
        /// </summary>
        public static void GetMargins(SilverPart silverPart, PortalSettings portalSetting, out int verticalInnerMargin, out int verticalOuterMargin, out int horizontalOuterMargin, out int horizontalInnerMargin){
            PortalSettings silverPartDefaults;
            verticalInnerMargin = verticalOuterMargin = horizontalInnerMargin = horizontalOuterMargin = 0;
            if (portalSetting == null){
                silverPartDefaults = ServerCache.GetPortalSettings();
            }
            else{
                silverPartDefaults = portalSetting;
            }

            if (silverPart != null && silverPartDefaults != null){
                if (silverPart.SilverPartType == SilverPartType.BaseContent){
                    verticalOuterMargin = silverPartDefaults.SilverPartBaseVerticalMarginAtBorder;
                    horizontalOuterMargin = silverPartDefaults.SilverPartBaseHorizontalMarginAtBorder;
                    verticalInnerMargin = silverPartDefaults.SilverPartBaseVerticalMarginInside;
                    horizontalInnerMargin = silverPartDefaults.SilverPartBaseHorizontalMarginInside;
                }
                else if (silverPart.SilverPartType == SilverPartType.Container){
                    verticalOuterMargin = silverPartDefaults.SilverPartContainerVerticalMarginAtBorder;
                    horizontalOuterMargin = silverPartDefaults.SilverPartContainerHorizontalMarginAtBorder;
                    verticalInnerMargin = silverPartDefaults.SilverPartContainerVerticalMarginInside;
                    horizontalInnerMargin = silverPartDefaults.SilverPartContainerHorizontalMarginInside;
                }
                else if (silverPart.SilverPartType == SilverPartType.Child){
                    verticalOuterMargin = silverPartDefaults.SilverPartChildVerticalMarginAtBorder;
                    horizontalOuterMargin = silverPartDefaults.SilverPartChildHorizontalMarginAtBorder;
                    verticalInnerMargin = silverPartDefaults.SilverPartChildVerticalMarginInside;
                    horizontalInnerMargin = silverPartDefaults.SilverPartChildHorizontalMarginInside;
                }
                else if (silverPart.SilverPartType == SilverPartType.Chromeless){
                    verticalOuterMargin = silverPartDefaults.SilverPartChromelessVerticalMarginAtBorder;
                    horizontalOuterMargin = silverPartDefaults.SilverPartChromelessHorizontalMarginAtBorder;
                    verticalInnerMargin = silverPartDefaults.SilverPartChromelessVerticalMarginInside;
                    horizontalInnerMargin = silverPartDefaults.SilverPartChromelessHorizontalMarginInside;
                }
            }
        }

        /// <summary>
        /// Builds the style strings from the fields set by InitializeModel, and subtracts the
        /// margins from the requested size.
        /// </summary>
        private void SetStyling(){
            // A hidden title bar collapses the header completely. Otherwise a small bar is 19px
            // high with a 30px cap, and a normal bar is 25px high with a 40px cap.
            if (HideTitleBar){
                headerStyle += "height:0px;line-height: 0px;font-size: 0px;display:none;";
                
            }
            else{
                if (HasSmallTitlebar){
                    headerStyle += "height:19px;max-height:30px;";
                }
                else{
                    headerStyle += "height:25px;max-height:40px;";
                }
            }

            // Transparent parts get no theme background on the header or child, only a transparent
            // section.
            if (IsTransparent){
                sectionStyle += "background:transparent;";
            }
            else{
                // Container and Chromeless parts use the container theme keys, and the other types
                // use the normal keys. A dark theme selects the AlternateBack key instead of
                // DefaultBack.
                if (SilverPart.SilverPartType == SilverPartType.Container || SilverPart.SilverPartType == SilverPartType.Chromeless){
                    String silverpartContainerKey = HasDarkTheme
                        ? "Designer.Silverpart.Container.AlternateBack"
                        : "Designer.Silverpart.Container.DefaultBack";
                    headerStyle +=
                        Helpers.Helpers.GetStyleForThemeKey(silverpartContainerKey, DesignerGradientDirection.BottomRight);
                    childStyle +=
                        Helpers.Helpers.GetStyleForThemeKey(silverpartContainerKey, DesignerGradientDirection.BottomRight);
                }
                else{
                    String silverpartNormalKey = HasDarkTheme
                        ? "Designer.Silverpart.Normal.AlternateBack"
                        : "Designer.Silverpart.Normal.DefaultBack";
                    headerStyle +=
                        Helpers.Helpers.GetStyleForThemeKey(silverpartNormalKey, DesignerGradientDirection.BottomRight);
                    childStyle +=
                        Helpers.Helpers.GetStyleForThemeKey(silverpartNormalKey, DesignerGradientDirection.BottomRight);

                }
                

            }
            

            // A side uses its outer margin only when its flag is set in Position. Example:
            // Position = Top|Left with vertical outer 10, vertical inner 4, horizontal outer 8 and
            // horizontal inner 2 gives top 10, bottom 4, left 8 and right 2.
            Margin margin = new Margin();
            margin.Top = (int)SilverFormComponentPosition.Top == ((int)Position & (int)SilverFormComponentPosition.Top)
                ? VerticalOuterMargin
                : VerticalInnerMargin;
            margin.Bottom = (int)SilverFormComponentPosition.Bottom == ((int)Position & (int)SilverFormComponentPosition.Bottom)
                ? VerticalOuterMargin
                : VerticalInnerMargin;
            margin.Left = (int)SilverFormComponentPosition.Left == ((int)Position & (int)SilverFormComponentPosition.Left)
                ? HorizontalOuterMargin
                : HorizontalInnerMargin;
            margin.Right = (int)SilverFormComponentPosition.Right == ((int)Position & (int)SilverFormComponentPosition.Right)
                ? HorizontalOuterMargin
                : HorizontalInnerMargin;


            
            // Only positive margins are subtracted. Continuing the example, a requested height of
            // 300 becomes 300 - 10 - 4 = 286, and a width of 200 becomes 200 - 2 - 8 = 190.
            if (margin.Top > 0){
                RequestedHeight -= margin.Top;
            }

            if (margin.Bottom > 0){
                RequestedHeight -= margin.Bottom;
            }

            if (margin.Right > 0){
                RequestedWidth -= margin.Right;
            }

            if (margin.Left > 0){
                RequestedWidth -= margin.Left;
            }
            
            // CSS margin shorthand runs top, right, bottom, left. The invariant culture keeps the
            // numbers formatted the same whatever the server culture.
            style += string.Format(System.Globalization.CultureInfo.InvariantCulture, "margin:{0}px {1}px {2}px {3}px;", margin.Top, margin.Right, margin.Bottom, margin.Left);
            // The min and max limits come straight from the part's requested values and are not
            // reduced by the margins.
            if (SilverPart.SetMinSize){
                style += String.Format(System.Globalization.CultureInfo.InvariantCulture, "min-height:{0}px;min-width:{1}px;", SilverPart.RequestedMinHeight, SilverPart.RequestedMinWidth);
            }

            if (SilverPart.SetMaxSize){
                style += String.Format(System.Globalization.CultureInfo.InvariantCulture, "max-height:{0}px;max-width:{1}px;", SilverPart.RequestedMaxHeight, SilverPart.RequestedMaxWidth);
            }
            
        }

        /// <summary>
        /// Starts from the part's own title. It uses a folder data value only when the part asks
        /// for a custom title and the model has a folder id.
        /// </summary>
        private string GetTitle(){
            String title = SilverPart.Title;
            if (SilverPart.UseCustomTitle && Model.FolderId != null){
                FolderViewData data = SessionSpecificCache.GetFolderViewData(Model.FolderId);
                DataPair[] folderData = data.FolderData;
                object value = null;
                // The pair is matched by exact name against the part's FolderDataName. When no
                // pair matches, the part's title is kept.
                DataPair data1 = folderData.FirstOrDefault(pair => pair.Name == SilverPart.FolderDataName);
                if (data1 != null){
                    // Converting with as string yields null for a non-string output, so the title
                    // stays unchanged in that case too.
                    value = data1.OutputValue as string;
                }

                if (value != null) title = value as String;
            }

            return title;
        }

    }


}
