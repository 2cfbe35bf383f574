/*
 * Designer-facing settings for a portal part, built on SilverFormComponentBase. Most settings are
 * a field plus a property whose setter stores the value and always raises PropertyChanged under
 * its own name, with no equality check, so assigning the same value still notifies. The nullable
 * bool settings have three states, and each is paired with an editor that receives the default
 * label first, then the yes and no labels. The base height properties are overridden only to hide
 * them from the property editor. The Designer*Height properties take their place: each keeps its
 * own NaN-means-unset value and passes set values down to the base, where they may be adjusted.
 */
using System;
using Decisions;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls
{
    public class SilverPart : SilverFormComponentBase
    {

        /// <summary>
        /// Labels handed to every SilverPartPropertyEditor below, in the order default, true,
        /// false.
        /// </summary>
        private const string DEFAULT_STRING = "Use portal settings";
        private const string TRUE_STRING = "Yes";
        private const string FALSE_STRING = "No";

        private string title;
        [WritableValue]
        public string Title { get { return title; } set { title = value; this.OnPropertyChanged("Title"); } }


        /// <summary>
        /// PropertyHiddenByValue ties whether this setting shows in the editor to the
        /// UseCustomTitle value.
        /// </summary>
        private string folderDataName;
        [WritableValue]
        [PropertyHiddenByValue("UseCustomTitle", false, true)]
        [PropertyClassification(1, "Folder data name", "Settings")]
        public string FolderDataName { get { return folderDataName; } set { folderDataName = value; this.OnPropertyChanged("FolderDataName"); } }


        /// <summary>
        /// A plain bool, unlike the three-state settings, so it always holds true or false and
        /// starts false.
        /// </summary>
        private bool isCollapsed = false;
        [WritableValue]
        [PropertyClassification(10, "Is collapsed", "Settings")]
        public bool IsCollapsed { get { return isCollapsed; } set { isCollapsed = value; this.OnPropertyChanged("IsCollapsed"); } }

        private SilverPartType silverPartType = SilverPartType.BaseContent;
        [WritableValue]
        [PropertyClassification(0, "Part Type", "Settings")]
        public SilverPartType SilverPartType { get { return silverPartType; } set { silverPartType = value; this.OnPropertyChanged("SilverPartType"); } }


        /// <summary>
        /// Nullable so that null stays distinct from an explicit true or false; the same holds for
        /// every bool? setting below.
        /// </summary>
        private bool? hasDarkTheme;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(1, "Use Dark Theme", "Settings")]
        public bool? HasDarkTheme { get { return hasDarkTheme; } set { hasDarkTheme = value; this.OnPropertyChanged("HasDarkTheme"); } }


        private bool? showShadow;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(2, "Shadow Is Visible", "Settings")]
        public bool? ShowShadow { get { return showShadow; } set { showShadow = value; this.OnPropertyChanged("ShowShadow"); } }


        private bool? hideActionMenu;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(3, "Hide Actions Menu", "Settings")]
        public bool? HideActionMenu { get { return hideActionMenu; } set { hideActionMenu = value; this.OnPropertyChanged("HideActionMenu"); } }

        private bool? actionsAsIcons;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(4, "Show Actions as Icons", "Settings")]
        public bool? ActionsAsIcons { get { return actionsAsIcons; } set { actionsAsIcons = value; this.OnPropertyChanged("ActionsAsIcons"); } }


        private bool? hideTitleBar;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(5, "Hide Titlebar", "Settings")]
        public bool? HideTitleBar { get { return hideTitleBar; } set { hideTitleBar = value; this.OnPropertyChanged("HideTitleBar"); } }

        /// <summary>
        /// Whether this setting and ActionsOnTitlebar show in the editor is tied to HideTitleBar
        /// through PropertyHiddenByValue.
        /// </summary>
        private bool? hasSmallTitlebar;
        [WritableValue]
        [PropertyHiddenByValue("HideTitleBar", true, true)]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(6, "Use Small Titlebar", "Settings")]
        public bool? HasSmallTitleBar { get { return hasSmallTitlebar; } set { hasSmallTitlebar = value; this.OnPropertyChanged("HasSmallTitleBar"); } }


        private bool? actionsOnTitlebar;
        [WritableValue]
        [PropertyHiddenByValue("HideTitleBar", true, true)]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(7, "Show Titlebar Controls", "Settings")]
        public bool? ActionsOnTitlebar { get { return actionsOnTitlebar; } set { actionsOnTitlebar = value; this.OnPropertyChanged("ActionsOnTitlebar"); } }

        /// <summary>
        /// The property name differs from the field name, and the notification uses the property
        /// name, which is the name PropertyChangedEventArgs listeners compare against.
        /// </summary>
        private bool? isClosable;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(8, "Is Closable", "Settings")]
        public bool? IsSilverPartClosable { get { return isClosable; } set { isClosable = value; this.OnPropertyChanged("IsSilverPartClosable"); } }


        private bool? isCollapsable;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(9, "Is Collapsable", "Settings")]
        public bool? IsSilverPartCollapsable { get { return isCollapsable; } set { isCollapsable = value; this.OnPropertyChanged("IsSilverPartCollapsable"); } }


        private bool? isTransparent;
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(12, "Use Transparent Background", "Settings")]
        public bool? IsTransparent { get { return isTransparent; } set { isTransparent = value; this.OnPropertyChanged("IsTransparent"); } }


        /// <summary>
        /// UseCustomTitle announces itself under its own name, and FolderDataName's editor
        /// visibility is keyed to that name.
        /// </summary>
        private bool useCustomTitle;
        [WritableValue]
        [PropertyClassification(0, "Use Custom Title", "Settings")]
        public bool UseCustomTitle { get { return useCustomTitle; } set { useCustomTitle = value; this.OnPropertyChanged("UseCustomTitle"); } }

        /// <summary>
        /// A forwarding override whose only effect is the PropertyHidden attribute, which keeps the
        /// base height out of the editor in favour of DesignerRequestedHeight; the max and min
        /// overrides below work the same way.
        /// </summary>
        [PropertyHidden]
        public override double RequestedHeight
        {
            get
            {
                return base.RequestedHeight;
            }
            set
            {
                base.RequestedHeight = value;
            }
        }

        [PropertyHidden]
        public override double RequestedMaxHeight
        {
            get
            {
                return base.RequestedMaxHeight;
            }
            set
            {
                base.RequestedMaxHeight = value;
            }
        }

        [PropertyHidden]
        public override double RequestedMinHeight
        {
            get
            {
                return base.RequestedMinHeight;
            }
            set
            {
                base.RequestedMinHeight = value;
            }
        }


        /// <summary>
        /// NaN marks the designer height as unset.
        /// </summary>
        private double designerRequestedHeight = double.NaN;
        [WritableValue]
        [PropertyClassification(20, "Height", "Size and Tabs")]
        public double DesignerRequestedHeight
        {
			// When unset, this falls back to the base RequestedHeight. Once set, it returns the
			// stored designer value even if the base adjusted it: setting 4 stores 4 here, but the
			// base clamps RequestedHeight to 10, so this getter reports 4 while RequestedHeight is
			// 10.
			get
            {
                if (Double.IsNaN(designerRequestedHeight))
                    return this.RequestedHeight;
                return designerRequestedHeight;
			}
            set
            {
                designerRequestedHeight = value;
                // NaN means unset, so it is not passed on and the base RequestedHeight is kept.
                if(!Double.IsNaN(designerRequestedHeight))
                    this.RequestedHeight = designerRequestedHeight;
			}
        }

        private double designerRequestedMaxHeight = double.NaN;
        [WritableValue]
        [PropertyHiddenByValue("SetMaxSize", true, false)]
        [PropertyClassification(20, "Maximum Height", "Size and Tabs", "Maximum")]
        public double DesignerRequestedMaxHeight
        {
			// Falls back to DesignerRequestedHeight, not to RequestedMaxHeight, so with both
			// designer fields unset and RequestedHeight at 200 this returns 200 even while the
			// base max is still NaN.
			get
            {
                if (Double.IsNaN(designerRequestedMaxHeight))
                    return this.DesignerRequestedHeight;
                return designerRequestedMaxHeight;
			}
            set
            {
                // The base max setter does no clamping, so a set value here reaches
                // RequestedMaxHeight unchanged, unlike on the height path.
                designerRequestedMaxHeight = value;
                // Same NaN check as in the height setter: only set values are passed on to
                // RequestedMaxHeight.
                if(!Double.IsNaN(designerRequestedMaxHeight))
                    this.RequestedMaxHeight = designerRequestedMaxHeight;
			}
        }

        private double designerRequestedMinHeight = double.NaN;
        [PropertyHiddenByValue("SetMinSize", true, false)]
        [WritableValue]
        [PropertyClassification(20, "Minimum Height", "Size and Tabs", "Minimum")]
        public double DesignerRequestedMinHeight
        {
			// Like the max getter, an unset minimum reports the designer height, so min, height
			// and max all read the same until one of them is set on its own.
			get
            {
                if (Double.IsNaN(designerRequestedMinHeight))
                    return this.DesignerRequestedHeight;
                return designerRequestedMinHeight;
			}
            set
            {
                designerRequestedMinHeight = value;
                // Only set values are passed on to RequestedMinHeight, for the same reason as
                // above.
                if(!Double.IsNaN(designerRequestedMinHeight))
                    this.RequestedMinHeight = designerRequestedMinHeight;
			}
        }


    }
}
