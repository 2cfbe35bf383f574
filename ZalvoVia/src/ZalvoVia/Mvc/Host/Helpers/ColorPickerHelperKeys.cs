/*
 * Event key strings for the color picker, dialog, panel, gradient and brushes models; each one
 * ends with an underscore.
 */
namespace ZalvoVia.Mvc.Host.Helpers {

    public static class ColorPickerHelperKeys {
        
        public const string ColorPickerModelValueChangedEventKey = "ColorPickerModelValueChangedEvent_";

        public const string ColorDialogModelSuccessCallBackEventKey = "ColorDialogSuccessCallbackEvent_";

        public const string ColorPanelModelColorPanelColorSelectedEventKey = "ColorPanelColorSelectedEvent_";

        public const string ColorDialogModelTabChangedEventKey = "ColorPickerModelTabChangedEvent_";

        public const string GradientPanelColorChangedEventKey = "GradientPanelColorChangedEvent_";

        /// <summary>
        /// Same text as ColorDialogModelSuccessCallBackEventKey, so either name yields the
        /// identical key.
        /// </summary>
        public const string GradientDialogModelSuccessCallBackEventKey = "ColorDialogSuccessCallbackEvent_";

        public const string BrushesPanelColorChangedEventKey = "BrushesPanelColorChangedEvent_";
    }
}
