/*
 * Represents one brush category inside a dynamic member chain such as colors.Cat.Ctrl.Brush. Each
 * member access looks the name up through GetBrushes. A match on a brush's Control yields a
 * ThemeControlViewModel for that control. A match on the dotted category name yields a nested
 * collection, so chains like Cat.Sub.Ctrl resolve one step at a time. When the category's own
 * brushes miss, the helper's brushes fragment is loaded once and its extra brushes are searched
 * too.
 */
using System;
using System.Dynamic;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.MVC.Host.Controllers;
using TorveNor.ServiceLayer.Services.Theme;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    /// <summary>
    /// This model is a view model that represents the properties for specific category of brushes
    /// </summary>
    public class ThemeCategoryCollectionViewModel : DynamicObject
    {
        private string _categoryName;
        private IEnumerable<ThemeBrush> _categoryBrushes;
        private ThemeData _themeData;
        private ThemeHelper themeHelper;

        /// <summary>
        /// Only this constructor keeps a helper. Nested collections pass it on, and without it no
        /// fragment is ever loaded or searched.
        /// </summary>
        public ThemeCategoryCollectionViewModel(string categoryName, IEnumerable<ThemeBrush> categoryBrushes, ThemeData themeData, ThemeHelper themeHelper) : this(categoryName, categoryBrushes, themeData)
        {
            this.themeHelper = themeHelper;
        }

        public ThemeCategoryCollectionViewModel(string categoryName, IEnumerable<ThemeBrush> categoryBrushes, ThemeData themeData)
        {
            if (string.IsNullOrWhiteSpace(categoryName)) throw new ArgumentNullException("categoryName");
            if (categoryBrushes == null) throw new ArgumentNullException("themeBrushes");
            if (themeData == null) throw new ArgumentNullException("themeData");

            _categoryName = categoryName;
            _categoryBrushes = categoryBrushes;
            _themeData = themeData;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Try to get dynamic object with the name of the property
            bool isSubcat = false;
            // Example: in category "Cat", the name "Ctrl" matching brushes whose Control is "Ctrl"
            // returns those brushes with isSubcat false. The name "Sub" with brushes in category
            // "Cat.Sub" returns those brushes with isSubcat true.
            var brushes = GetBrushes(binder.Name,out isSubcat);

            // If brushes came back as a subcategory, we're not trying to build up properties to get the brushes. 
            if (isSubcat)
            {
                // The nested name keeps the full dotted path, so a further access "X" searches for
                // category "Cat.Sub.X".
                string subCategoryName = string.Format("{0}.{1}", _categoryName, binder.Name);
                result = new ThemeCategoryCollectionViewModel(subCategoryName, brushes, _themeData, themeHelper);
                return true;
            }
            // otherwise all the brushes matched the category and control; return full properties
            else if (brushes != null && brushes.Any())
            {
                // return an object that represents the brushes and the colors used by that brush
                result = new ThemeControlViewModel(brushes, _categoryBrushes, _themeData, themeHelper, _categoryName, binder.Name);
                return true;
            }

            // A null result from GetBrushes lands here; the default returns false and the dynamic
            // access fails.
            return base.TryGetMember(binder, out result);
        }

        /// <summary>
        /// Only load once for fragemnt
        /// </summary>
        /// <param name="name"></param>
        /// <param name="isSubcat"></param>
        /// <returns></returns>
        private IEnumerable<ThemeBrush> GetBrushes(string name, out bool isSubcat)
        {
            isSubcat = false;
            // Control matches are tried first, so a name that is both a control and a subcategory
            // resolves as the control.
            var subCategory = _categoryBrushes.Where(b => String.Equals(b.Control, name));
            if (subCategory.Any())
            {
                return subCategory;
            }
            else
            {
                if (themeHelper != null && (themeHelper.LoadedFragments == null || !themeHelper.LoadedFragments.Contains(FragmentType.Brushes)))
                {
                    themeHelper.LoadFragemtInThemeData(FragmentType.Brushes, _themeData);
                }
                var subCategoryName = string.Format("{0}.{1}", _categoryName, name);
                bool _isBrushesNotInTheme = themeHelper != null && themeHelper.BrushesNotInTheme != null && themeHelper.BrushesNotInTheme.Any();
                if (_isBrushesNotInTheme)
                {
                    // Fragment brushes are matched on category as well as control, because the
                    // helper's list isn't limited to this category.
                    var fragmentSubCategory = themeHelper.BrushesNotInTheme.Where(b => String.Equals(b.Category, _categoryName) && String.Equals(b.Control, name));
                    if (fragmentSubCategory.Any())
                    {
                        return fragmentSubCategory.ToList();
                    }
                }

                // Only the brushes passed in are searched. For a top-level category built by
                // ThemeColorOrGradientViewModel, these already include every "Cat.*" brush.
                var properties = _categoryBrushes.Where(b => String.Equals(b.Category, subCategoryName));
                if (properties.Any())
                {
                    isSubcat = true;
                    return properties.ToList();
                }
                else
                {
                    // The fragment is searched for a subcategory only after the category's own
                    // brushes miss, so theme brushes take precedence.
                    if (_isBrushesNotInTheme)
                    {
                        var properties2 = themeHelper.BrushesNotInTheme.Where(b => String.Equals(b.Category, subCategoryName));
                        if (properties2.Any())
                        {
                            isSubcat = true;
                            return properties2.ToList();
                        }
                    }
                }

                // No control or subcategory matched in the theme or the fragment.
                return null;
            }

        }
    }
}
