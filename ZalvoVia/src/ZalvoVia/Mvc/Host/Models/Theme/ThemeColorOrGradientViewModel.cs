/*
 * Root of dynamic brush lookup. Accessing a member name returns a category collection holding
 * every theme brush whose category equals that name or starts with the name plus a dot. For
 * example, "Cat" collects brushes in "Cat" and "Cat.Sub" but not "Catalog".
 */
using ZalvoVia.MVC.Host.Controllers;
using TorveNor.ServiceLayer.Services.Theme;
using System;
using System.Dynamic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    public class ThemeColorOrGradientViewModel : DynamicObject
    {
        private ThemeData _themeData;
        private ThemeHelper themeHelper;

        /// <summary>
        /// The helper is only handed on to category collections; the lookup here reads the theme's
        /// own brushes alone, so a category that exists only in a fragment is not found.
        /// </summary>
        public ThemeColorOrGradientViewModel(ThemeData themeData, ThemeHelper themeHelper) : this(themeData)
        {
            this.themeHelper = themeHelper;
        }

        public ThemeColorOrGradientViewModel(ThemeData themeData)
        {
            if (themeData == null) throw new ArgumentNullException("themeData");

            _themeData = themeData;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // We'll check to see if there is a subcategory of color or gradient was requested.
            var subCategoryId = string.Format("{0}.", binder.Name);
            var subCategory = _themeData.Brushes.Where(b => string.Equals(b.Category, binder.Name) || b.Category.StartsWith(subCategoryId));

            if (subCategory.Any())
            {
                result = new ThemeCategoryCollectionViewModel(binder.Name, subCategory, _themeData, themeHelper);
                return true;
            }

            // With no brush in that category, the default returns false and the member access
            // fails.
            return base.TryGetMember(binder, out result);
        }
    }
}
