/*
 * Maps the portal's settings to table portal_settings as one row whose id defaults to INSTANCE_ID.
 * The same class is the data contract that IPortalSettingsService.GetPortalSettings returns. Most
 * settings pair an ORMField column with a DataMember, but a few members carry only one of the two
 * attributes. Property initialisers set the defaults that every newly constructed instance starts
 * with, including the title, theme, search limit, notification timeout and number format. The
 * silver_part_* block repeats one set of part settings for four part kinds: base, container, child
 * and chromeless.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>The portal's settings: one row (id PortalSettings__INSTANCE) of table portal_settings.</summary>
    [ORMEntity("portal_settings")]
    [DataContract]
    public class PortalSettings : BaseORMEntity
    {
        /// <summary>
        /// Key of the one settings row. Id starts with this value, so every new instance has the
        /// same key unless Id is changed.
        /// </summary>
        public const string INSTANCE_ID = "PortalSettings__INSTANCE";

        [ORMPrimaryKeyField("id")]
        [DataMember] public string Id { get; set; } = INSTANCE_ID;
        /// <summary>
        /// Title and ProductTitle both start with the same text, but they are separate columns, so
        /// changing one leaves the other as it was.
        /// </summary>
        [ORMField("title")]
        [DataMember] public string Title { get; set; } = "Decisions";
        [ORMField("product_title")]
        [DataMember] public string ProductTitle { get; set; } = "Decisions";
        /// <summary>
        /// CanRegisterUsers, EnableGuestAccount and HideForgotPassword have no initialiser and so
        /// start false. ShowRememberMe below is the exception and starts true.
        /// </summary>
        [ORMField("can_register_users")]
        [DataMember] public bool CanRegisterUsers { get; set; }
        [ORMField("show_remember_me")]
        [DataMember] public bool ShowRememberMe { get; set; } = true;
        [ORMField("enable_guest_account")]
        [DataMember] public bool EnableGuestAccount { get; set; }
        [ORMField("hide_forgot_password")]
        [DataMember] public bool HideForgotPassword { get; set; }
        /// <summary>
        /// ContactUsURL and HelpURL have no default, so a new instance leaves both null.
        /// </summary>
        [ORMField("contact_us_url")]
        [DataMember] public string ContactUsURL { get; set; }
        [ORMField("help_url")]
        [DataMember] public string HelpURL { get; set; }
        /// <summary>
        /// PortalPrivateKey has a column but no DataMember, so the data contract serializer leaves
        /// it out of any settings object this class sends.
        /// </summary>
        [ORMField("portal_private_key")]
        public string PortalPrivateKey { get; set; }
        [ORMField("confirmation_page_location")]
        [DataMember] public string ConfirmationPageLocation { get; set; }
        /// <summary>
        /// Show-actions-on-header flag for each of the four part kinds, kept apart from the
        /// per-kind blocks below.
        /// </summary>
        [ORMField("silver_part_base_show_actions_on_header")]
        [DataMember] public bool SilverPartBaseShowActionsOnHeader { get; set; }
        [ORMField("silver_part_container_show_actions_on_header")]
        [DataMember] public bool SilverPartContainerShowActionsOnHeader { get; set; }
        [ORMField("silver_part_child_show_actions_on_header")]
        [DataMember] public bool SilverPartChildShowActionsOnHeader { get; set; }
        [ORMField("silver_part_chromeless_show_actions_on_header")]
        [DataMember] public bool SilverPartChromelessShowActionsOnHeader { get; set; }
        // Defaults of each page part type (a part's own setting, where it has one, wins).
        [ORMField("silver_part_base_has_dark_theme")]
        [DataMember] public bool SilverPartBaseHasDarkTheme { get; set; }
        [ORMField("silver_part_base_hide_action_menu")]
        [DataMember] public bool SilverPartBaseHideActionMenu { get; set; }
        [ORMField("silver_part_base_show_actions_as_icons")]
        [DataMember] public bool SilverPartBaseShowActionsAsIcons { get; set; }
        [ORMField("silver_part_base_hide_header")]
        [DataMember] public bool SilverPartBaseHideHeader { get; set; }
        [ORMField("silver_part_base_small_title")]
        [DataMember] public bool SilverPartBaseSmallTitle { get; set; }
        [ORMField("silver_part_base_is_closable")]
        [DataMember] public bool SilverPartBaseIsClosable { get; set; }
        [ORMField("silver_part_base_is_collapsable")]
        [DataMember] public bool SilverPartBaseIsCollapsable { get; set; }
        [ORMField("silver_part_base_is_transparent")]
        [DataMember] public bool SilverPartBaseIsTransparent { get; set; }
        /// <summary>
        /// Margins are ints with no initialiser, so every part kind starts at 0 on all four
        /// margins. The class fixes no unit or range for them.
        /// </summary>
        [ORMField("silver_part_base_vertical_margin_at_border")]
        [DataMember] public int SilverPartBaseVerticalMarginAtBorder { get; set; }
        [ORMField("silver_part_base_horizontal_margin_at_border")]
        [DataMember] public int SilverPartBaseHorizontalMarginAtBorder { get; set; }
        [ORMField("silver_part_base_vertical_margin_inside")]
        [DataMember] public int SilverPartBaseVerticalMarginInside { get; set; }
        [ORMField("silver_part_base_horizontal_margin_inside")]
        [DataMember] public int SilverPartBaseHorizontalMarginInside { get; set; }
        /// <summary>
        /// Container parts use the same twelve settings as base parts, in the same order.
        /// </summary>
        [ORMField("silver_part_container_has_dark_theme")]
        [DataMember] public bool SilverPartContainerHasDarkTheme { get; set; }
        [ORMField("silver_part_container_hide_action_menu")]
        [DataMember] public bool SilverPartContainerHideActionMenu { get; set; }
        [ORMField("silver_part_container_show_actions_as_icons")]
        [DataMember] public bool SilverPartContainerShowActionsAsIcons { get; set; }
        [ORMField("silver_part_container_hide_header")]
        [DataMember] public bool SilverPartContainerHideHeader { get; set; }
        [ORMField("silver_part_container_small_title")]
        [DataMember] public bool SilverPartContainerSmallTitle { get; set; }
        [ORMField("silver_part_container_is_closable")]
        [DataMember] public bool SilverPartContainerIsClosable { get; set; }
        [ORMField("silver_part_container_is_collapsable")]
        [DataMember] public bool SilverPartContainerIsCollapsable { get; set; }
        [ORMField("silver_part_container_is_transparent")]
        [DataMember] public bool SilverPartContainerIsTransparent { get; set; }
        [ORMField("silver_part_container_vertical_margin_at_border")]
        [DataMember] public int SilverPartContainerVerticalMarginAtBorder { get; set; }
        [ORMField("silver_part_container_horizontal_margin_at_border")]
        [DataMember] public int SilverPartContainerHorizontalMarginAtBorder { get; set; }
        [ORMField("silver_part_container_vertical_margin_inside")]
        [DataMember] public int SilverPartContainerVerticalMarginInside { get; set; }
        [ORMField("silver_part_container_horizontal_margin_inside")]
        [DataMember] public int SilverPartContainerHorizontalMarginInside { get; set; }
        /// <summary>
        /// Child parts use the same twelve settings again.
        /// </summary>
        [ORMField("silver_part_child_has_dark_theme")]
        [DataMember] public bool SilverPartChildHasDarkTheme { get; set; }
        [ORMField("silver_part_child_hide_action_menu")]
        [DataMember] public bool SilverPartChildHideActionMenu { get; set; }
        [ORMField("silver_part_child_show_actions_as_icons")]
        [DataMember] public bool SilverPartChildShowActionsAsIcons { get; set; }
        [ORMField("silver_part_child_hide_header")]
        [DataMember] public bool SilverPartChildHideHeader { get; set; }
        [ORMField("silver_part_child_small_title")]
        [DataMember] public bool SilverPartChildSmallTitle { get; set; }
        [ORMField("silver_part_child_is_closable")]
        [DataMember] public bool SilverPartChildIsClosable { get; set; }
        [ORMField("silver_part_child_is_collapsable")]
        [DataMember] public bool SilverPartChildIsCollapsable { get; set; }
        [ORMField("silver_part_child_is_transparent")]
        [DataMember] public bool SilverPartChildIsTransparent { get; set; }
        [ORMField("silver_part_child_vertical_margin_at_border")]
        [DataMember] public int SilverPartChildVerticalMarginAtBorder { get; set; }
        [ORMField("silver_part_child_horizontal_margin_at_border")]
        [DataMember] public int SilverPartChildHorizontalMarginAtBorder { get; set; }
        [ORMField("silver_part_child_vertical_margin_inside")]
        [DataMember] public int SilverPartChildVerticalMarginInside { get; set; }
        [ORMField("silver_part_child_horizontal_margin_inside")]
        [DataMember] public int SilverPartChildHorizontalMarginInside { get; set; }
        /// <summary>
        /// Chromeless parts hold the last copy of the twelve settings. Adding a setting for one
        /// kind means adding it to all four blocks to keep them parallel.
        /// </summary>
        [ORMField("silver_part_chromeless_has_dark_theme")]
        [DataMember] public bool SilverPartChromelessHasDarkTheme { get; set; }
        [ORMField("silver_part_chromeless_hide_action_menu")]
        [DataMember] public bool SilverPartChromelessHideActionMenu { get; set; }
        [ORMField("silver_part_chromeless_show_actions_as_icons")]
        [DataMember] public bool SilverPartChromelessShowActionsAsIcons { get; set; }
        [ORMField("silver_part_chromeless_hide_header")]
        [DataMember] public bool SilverPartChromelessHideHeader { get; set; }
        [ORMField("silver_part_chromeless_small_title")]
        [DataMember] public bool SilverPartChromelessSmallTitle { get; set; }
        [ORMField("silver_part_chromeless_is_closable")]
        [DataMember] public bool SilverPartChromelessIsClosable { get; set; }
        [ORMField("silver_part_chromeless_is_collapsable")]
        [DataMember] public bool SilverPartChromelessIsCollapsable { get; set; }
        [ORMField("silver_part_chromeless_is_transparent")]
        [DataMember] public bool SilverPartChromelessIsTransparent { get; set; }
        [ORMField("silver_part_chromeless_vertical_margin_at_border")]
        [DataMember] public int SilverPartChromelessVerticalMarginAtBorder { get; set; }
        [ORMField("silver_part_chromeless_horizontal_margin_at_border")]
        [DataMember] public int SilverPartChromelessHorizontalMarginAtBorder { get; set; }
        [ORMField("silver_part_chromeless_vertical_margin_inside")]
        [DataMember] public int SilverPartChromelessVerticalMarginInside { get; set; }
        [ORMField("silver_part_chromeless_horizontal_margin_inside")]
        [DataMember] public int SilverPartChromelessHorizontalMarginInside { get; set; }
        [ORMField("news_feed")]
        [DataMember] public string NewsFeed { get; set; }
        /// <summary>
        /// Theme starts as the text Default.
        /// </summary>
        [ORMField("theme")]
        [DataMember] public string Theme { get; set; } = "Default";
        /// <summary>
        /// Logo holds the image bytes and is null on a new instance. As a DataMember, the whole
        /// array travels with every serialized settings object.
        /// </summary>
        [ORMField("logo")]
        [DataMember] public byte[] Logo { get; set; }
        [ORMField("slogan_text")]
        [DataMember] public string SloganText { get; set; }
        /// <summary>
        /// ShowHomeFolder starts true, while PinnedFolderId and BrowsePageName have no default.
        /// </summary>
        [ORMField("show_home_folder")]
        [DataMember] public bool ShowHomeFolder { get; set; } = true;
        [ORMField("pinned_folder_id")]
        [DataMember] public string PinnedFolderId { get; set; }
        [ORMField("browse_page_name")]
        [DataMember] public string BrowsePageName { get; set; }
        /// <summary>
        /// Neither enum has an initialiser or explicit values, so both start at their first member:
        /// Top here, and Dialog for AutoLockReloginAppearance.
        /// </summary>
        [ORMField("action_location")]
        [DataMember] public MainActionLocation ActionLocation { get; set; }
        [ORMField("auto_lock_relogin_appearance")]
        [DataMember] public AutoLockReloginAppearance AutoLockReloginAppearance { get; set; }
        /// <summary>
        /// LockPortalShortcut is a data member with no ORMField attribute, unlike its neighbours,
        /// so it has no column of its own in portal_settings.
        /// </summary>
        [DataMember] public ShortcutInfo LockPortalShortcut { get; set; }
        /// <summary>
        /// Starts at 10, and the class puts no range on it.
        /// </summary>
        [ORMField("inline_search_result_limit")]
        [DataMember] public int InlineSearchResultLimit { get; set; } = 10;
        /// <summary>
        /// MinPortalHeight and MinPortalWidth are doubles, and both are 0 on a new instance.
        /// </summary>
        [ORMField("min_portal_height")]
        [DataMember] public double MinPortalHeight { get; set; }
        [ORMField("min_portal_width")]
        [DataMember] public double MinPortalWidth { get; set; }
        /// <summary>
        /// Defaults to 5 seconds; TimeSpan.FromSeconds(5) is 5 × 10,000,000 = 50,000,000 ticks.
        /// </summary>
        [ORMField("notification_timeout")]
        [DataMember] public System.TimeSpan NotificationTimeout { get; set; } = System.TimeSpan.FromSeconds(5);
        /// <summary>
        /// Both developer switches start false.
        /// </summary>
        [ORMField("show_development_actions")]
        [DataMember] public bool ShowDevelopmentActions { get; set; }
        [ORMField("show_developer_level_errors")]
        [DataMember] public bool ShowDeveloperLevelErrors { get; set; }
        /// <summary>
        /// The spinner flag starts true.
        /// </summary>
        [ORMField("show_spinner_for_flow_runtime")]
        [DataMember] public bool ShowSpinnerForFlowRuntime { get; set; } = true;
        /// <summary>
        /// The number format starts at 2 decimal digits with a comma as the group separator.
        /// UseNumberGroupSeparator starts false, so the separator is set but switched off until
        /// that flag is turned on.
        /// </summary>
        [ORMField("default_number_decimal_digits")]
        [DataMember] public int DefaultNumberDecimalDigits { get; set; } = 2;
        [ORMField("number_group_separator")]
        [DataMember] public string NumberGroupSeparator { get; set; } = ",";
        [ORMField("use_number_group_separator")]
        [DataMember] public bool UseNumberGroupSeparator { get; set; }
        /// <summary>
        /// Starts at PortalSettings, the enum's first member, because there is no initialiser.
        /// </summary>
        [ORMField("number_format_source")]
        [DataMember] public NumberFormatSource NumberFormatSource { get; set; }

        /// <summary>Size of the property editor window; 0 lets the client pick its default.</summary>
        [DataMember] public int DefaultEditorWidth { get; set; }
        /// <summary>
        /// Pairs with DefaultEditorWidth. Neither has an ORMField, so, like LockPortalShortcut,
        /// they have no column and exist only in the data contract.
        /// </summary>
        [DataMember] public int DefaultEditorHeight { get; set; }
    }
}
