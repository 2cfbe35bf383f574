/*
 * Resolves dynamic member access such as fonts.Heading to a model for the theme font of that name.
 * The theme's own fonts are searched first. On a miss, and only when a helper was supplied, the
 * fonts fragment is loaded and the helper's extra fonts are searched. Label fonts become a
 * FontLabelModel tied to the parent view model for foreground lookups, and other fonts become a
 * FontModel.
 */
using System;
using System.Dynamic;
using System.Linq;
using ZalvoVia.MVC.Host.Controllers;
using TorveNor.ServiceLayer.Services.Theme;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    public class FontsViewModel : DynamicObject
    {
        private ThemeData _themeData;
        private ThemeHelper themeHelper;
        private ThemeViewModel _parent;

        /// <summary>
        /// Only this constructor sets the helper and parent; with the single-argument constructor
        /// the fragment fallback is skipped.
        /// </summary>
        public FontsViewModel(ThemeData themeData, ThemeHelper themeHelper, ThemeViewModel parent) : this(themeData)
        {
            this.themeHelper = themeHelper;
            _parent = parent;
        }

        public FontsViewModel(ThemeData themeData)
        {
            if (themeData == null) throw new ArgumentNullException("themeData");
            _themeData = themeData;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Make sure the font is in the theme
            var fontInTheme = _themeData.Fonts.FirstOrDefault(b => string.Equals(b.Name, binder.Name));
            if (fontInTheme == null && themeHelper != null)
            {
                // The fragment is loaded only when it isn't yet recorded as loaded, so repeated
                // misses don't reload it.
                if (themeHelper.LoadedFragments == null || !themeHelper.LoadedFragments.Contains(FragmentType.Fonts))
                {
                    themeHelper.LoadFragemtInThemeData(FragmentType.Fonts, _themeData);
                }
                fontInTheme = themeHelper.FontsInTheme.FirstOrDefault(b => string.Equals(b.Name, binder.Name));
            }
            if (fontInTheme != null)
            {
                if (fontInTheme is ThemeLabel)
                {
                    result = new FontLabelModel(fontInTheme, _parent);
                    return true;
                }
                else
                {
                    result = new FontModel(fontInTheme);
                    return true;
                }
            }

            // DynamicObject's default returns false, so an unknown font name makes the dynamic
            // access throw a binder exception.
            return base.TryGetMember(binder, out result);
        }
    }
}
