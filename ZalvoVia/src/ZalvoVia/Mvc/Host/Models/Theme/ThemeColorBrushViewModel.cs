using ZalvoVia.MVC.Host.Controllers;
using TorveNor.ServiceLayer.Services.Theme;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    /// <summary>
    /// A model that represents a single brush in the theme. The model has a method to get the 
    /// color for the brush.
    /// </summary>
    public class ThemeColorBrushViewModel : AbstractThemeColorModel
    {
        public ThemeColorBrushViewModel(ThemeBrush themeBrush, ThemeData themeData, ThemeHelper themeHelper) : base(() => GetColor(themeData, themeHelper, themeBrush), themeData) { }

        /// <summary>
        /// Gets a color string for the given brush
        /// </summary>
        /// <param name="themeData">Theme data used to look up colors used by brush</param>
        /// <param name="themeHelper"> theme helper to lookup fragmnets</param>
        /// <param name="themeBrush">used to figure out which brush to use</param>
        /// <returns></returns>
        private static string GetColor(ThemeData themeData, ThemeHelper themeHelper, ThemeBrush themeBrush)
        {
            // Colours are matched by the brush's Color name. Theme colours take precedence over
            // fragment colours.
            var colorInTheme = themeData.Colors.FirstOrDefault(c => string.Equals(c.Name, themeBrush.Color));
            if(colorInTheme != null)
            {
                return colorInTheme.Color;
            }
            else
            {
                // The colours fragment is loaded only when it is not already marked as loaded.
                if (themeHelper.LoadedFragments == null || !themeHelper.LoadedFragments.Contains(FragmentType.Colors))
                {
                    themeHelper.LoadFragemtInThemeData(FragmentType.Colors, themeData);
                }
                if (themeHelper.ColorsNotInTheme != null && themeHelper.ColorsNotInTheme.Any())
                {
                    var colorInTheme2 = themeHelper.ColorsNotInTheme.FirstOrDefault(c => string.Equals(c.Name, themeBrush.Color));
                    if (colorInTheme2 != null)
                    {
                        return colorInTheme2.Color;
                    }                
                }
            }
            // When no colour is found, an empty string is returned. GetArgbFromColor then falls
            // back to known colour names or black.
            return string.Empty;
        }
    }
}
