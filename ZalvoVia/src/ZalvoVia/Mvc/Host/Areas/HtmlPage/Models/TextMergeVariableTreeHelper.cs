using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// This helper contains methods to operate category paths in text merge variable tree (right panel of text editor).
    /// </summary>
    public static class TextMergeVariableTreeHelper
    {
        /// <summary>
        /// Check if merge field path is stars from any of the root categories.
        /// This method does not check full category levels.
        /// </summary>
        /// <param name="path">Merge field path to check if it is started from any of the root path.</param>
        /// <param name="rootCategory">Found root merge field path.</param>
        /// <param name="categories">The list root categories to check it.</param>
        /// <returns>True if merge field path is started from any of the root path.</returns>
        public static bool TryToGetRootCategory(string path, out string rootCategory, params string[] categories)
        {
            rootCategory = null;

            // An empty path or no categories gives false, and rootCategory stays null.
            if (string.IsNullOrEmpty(path) || categories == null || categories.Length == 0)
                return false;

            // Try to find most apropriate root category.
            rootCategory = categories.FirstOrDefault(r => path.StartsWith(r + "."));

            // The first category in argument order that matches wins. A category equal to the
            // whole path does not match, because a trailing dot is required: "A" matches "A.B" but
            // not "A" or "AB.C".
            return !(rootCategory == null);
        }

        /// <summary>
        /// Remove root category from merge field path.
        /// </summary>
        /// <param name="path">The original merge field path.</param>
        /// <param name="subPath">Updated merge field path.</param>
        /// <param name="categories">Root categories.</param>
        /// <returns>True if root category has been removed from merge field path.</returns>
        public static bool TryToRemoveRootCategory(string path, out string subPath, params string[] categories)
        {
            subPath = null;

            if (string.IsNullOrEmpty(path) || categories == null || categories.Length == 0)
                return false;

            // Try to get root category.
            string rootCategory = null;
            if (TryToGetRootCategory(path, out rootCategory, categories))
            {
                // This drops the category and its dot. For example, "Report.Field" with category
                // "Report" becomes "Field".
                subPath = path.Remove(0, rootCategory.Length + 1);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Joins merge field path parts with dot so that new category level is created.
        /// Ex. Both of inputs categories "MyCategory" and "SubCategory" are contatenated to "MyCategory.SubCategory". 
        /// </summary>
        /// <param name="categories">Category names to join to full category path.</param>
        /// <returns>Full category path name.</returns>
        public static string ConcatCategories(params string[] categories)
        {
            string result = null;
            // A null categories array throws here, since params can still receive null.
            foreach (string category in categories)
            {
                // Null and empty parts are skipped, so ("A", "", "B") gives "A.B" with no doubled
                // dot.
                if (string.IsNullOrEmpty(category))
                    continue;

                if (result == null)
                    result = category;
                else
                    result = result + "." + category;
            }

            // Null is returned, not an empty string, when every part is null or empty.
            return result;
        }

        /// <summary>
        /// Try to get category and data field from merge data field path.
        /// </summary>
        /// <param name="mergeFieldPath">Merge data field path.</param>
        /// <param name="category">Data category.</param>
        /// <param name="dataField">Name of the data field.</param>
        /// <returns>True if category and data field are successfully parsed from data field path, otherwise - false.</returns>
        public static bool TryToGetCategoryAndField(string mergeFieldPath, out string category, out string dataField)
        {
            category = null;
            dataField = null;

            if (string.IsNullOrEmpty(mergeFieldPath))
                return false;

            // Get position of last dot.
            int index = mergeFieldPath.LastIndexOf('.');

            // Fail if no dot.
            if (index == -1)
                return false;

            // The split happens at the last dot, so "A.B.C" gives category "A.B" and field "C". A
            // trailing dot gives an empty field, and a leading dot gives an empty category.
            category = mergeFieldPath.Substring(0, index);
            int fieldStart = index + 1;
            dataField = mergeFieldPath.Substring(fieldStart, mergeFieldPath.Length - fieldStart);
            return true;
        }
    }
}
