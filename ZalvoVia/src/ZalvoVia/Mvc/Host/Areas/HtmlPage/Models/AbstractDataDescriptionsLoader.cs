using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor;
using TorveNor.Utilities;
using TorveNor.Design.Flow.Mapping;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Has common UI independent functionality for loading merge variables tree and check whether requested value is one or not
    /// </summary>
    public abstract class AbstractDataDescriptionsLoader : IMergeDataLoader
    {
        /// <summary>
        /// restricting types or not
        /// </summary>
        private bool restrictTypes = false;
        /// <summary>
        /// allowed types to select
        /// </summary>
        private string[] allowedTypes = null;


        private Object lockObj = new Object();

        private Dictionary<String, String[]> dataCache = new Dictionary<String, String[]>();

        /// <summary>
        /// Results are cached per path under a lock, so later calls return the same array until
        /// ClearCache is called. A null path throws in the dictionary lookup, while an empty path
        /// means the root.
        /// </summary>
        public String[] LoadData(String path){
            lock (lockObj){
                String[] mergeDataResult;
                if (dataCache.TryGetValue(path, out mergeDataResult)) return mergeDataResult;
                DataDescription[] dataDescriptions = LoadDataDescriptions(path);
                // sorting and restricting
                dataDescriptions = SortAndRestrictData(dataDescriptions, String.IsNullOrEmpty(path));

                mergeDataResult = dataDescriptions
                    .Select(dd => dd.Name)
                    .ToArray();

                // The cached array is filtered by the type settings at the moment of the first
                // load; changing RestrictTypes or AllowedTypes later does not affect paths already
                // cached.
                dataCache[path] = mergeDataResult;
                return mergeDataResult;
            }
        }

        /// <summary>
        /// Hidden entries are always dropped. The root is ordered by display name, or by name when
        /// the display name is null; deeper levels keep their SortIndex order.
        /// </summary>
        private DataDescription[] SortAndRestrictData(DataDescription[] dataDescriptions, bool isRoot)
        {
            // if need restrict data
            if (this.RestrictTypes && !ArrayUtilities.IsEmpty(dataDescriptions))
                dataDescriptions = dataDescriptions.Where(def => this.IsTypeAllowed(def.Type.GetNativeType().FullName))
                    .ToArray();

            // if this is root variable
            if (isRoot)
                return dataDescriptions
                    .Where(dd => !dd.IsHiddenForMerge)
                    .OrderBy(dd => dd.DisplayName ?? dd.Name)
                    .ToArray();

            
            // if not root - sorting is by sort index (for sorting it as in original tree)
            return dataDescriptions.Where(dd => !dd.IsHiddenForMerge).OrderBy(dd => dd.SortIndex).ToArray();
            
        }

        /// <summary>
        /// By default - tries to find description by path and lood for it's display name
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual String GetLabel(String path)
        {
            // Null when nothing is found or the display name is blank, so callers must supply
            // their own fallback.
            String label = null;
            DataDescription description = TryToFindDataDescriptionByPath(path);
            if (description != null && !String.IsNullOrWhiteSpace(description.DisplayName))
                label = description.DisplayName;
            return label;
        }

        /// <summary>
        /// Splits path into category name and field name and tries to find corresponding data description
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private DataDescription TryToFindDataDescriptionByPath(String path)
        {
            DataDescription result = null;
            String category;
            String field;
            // Bypasses the cache and the type filter, so a label can be found for a field that
            // LoadData would not list.
            if (!TextMergeVariableTreeHelper.TryToGetCategoryAndField(path, out category, out field))
            {
                // there is no category. Root element
                // try to load data description by whole path
                result = this.LoadDataDescriptions(String.Empty).FirstOrDefault(dd => dd.Name == path && !dd.IsHiddenForMerge);
            }
            else
            {
                DataDescription[] categoryData = this.LoadDataDescriptions(category);
                if (!ArrayUtilities.IsEmpty(categoryData))
                    result = categoryData.FirstOrDefault(dd => dd.Name == field && !dd.IsHiddenForMerge);
            }

            return result;
        }

        /// <summary>
        /// Checks whether restricting is enabled and whether type is among types that allowed
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        protected bool IsTypeAllowed(String typeName)
        {
            // if restricting is disabled or no restrict types - allow all types
            if (!this.RestrictTypes || ArrayUtilities.IsEmpty(this.AllowedTypes)) return true;
            // otherwise - check allowed types
            return this.AllowedTypes.Contains(typeName);
        }

        /// <summary>
        /// Allows to clear internal cache and force this merga data loader to get data from downstream
        /// </summary>
        public void ClearCache()
        {
            // Not taken under the lock that LoadData uses.
            this.dataCache.Clear();
        }

        /// <summary>
        /// Copy current instance of data loader with all parameters to build new one on server or on client
        /// </summary>
        /// <returns></returns>
        public AbstractDataDescriptionsLoader Clone()
        {
            // Needs a public parameterless constructor on the concrete type. Only the type
            // settings are copied; any state set through a constructor, such as a report context,
            // is not, and the copy starts with an empty cache. The AllowedTypes array itself is
            // shared, not copied.
            AbstractDataDescriptionsLoader copy = Activator.CreateInstance(this.GetType()) as AbstractDataDescriptionsLoader;
            if (copy == null) return null;
            copy.RestrictTypes = this.RestrictTypes;
            copy.AllowedTypes = this.AllowedTypes;
            return copy;
        }

        #region Implementation of IMergeDataLoader
        /// <summary>
        /// Checks whether loader loads data async or not 
        /// </summary>
        public abstract bool IsLoadingAsync { get; }

        /// <summary>
        /// Loads data descriptions depending on path. Provided array is not sorted. It is not wise to call this directly
        /// (unless you need to sort data in some special way), this
        /// method should be called from LoadData instead that 
        /// checks whether allowed types and restricting is enabled and sorts data descriptions and 
        /// then gets array of names of provided sorted data descriptions
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>Array of data</returns>
        public abstract DataDescription[] LoadDataDescriptions(String path);
        #endregion Implementation of IMergeDataLoader

        #region Properties

        /// <summary>
        /// Types that allowed
        /// </summary>
        public String[] AllowedTypes{
            get { return this.allowedTypes; }
            set { this.allowedTypes = value; }
        }

        /// <summary>
        /// Whether it is necessary to restrict output types or not
        /// </summary>
        public bool RestrictTypes
        {
            get { return this.restrictTypes; }
            set { this.restrictTypes = value; }
        }
        #endregion Properties
    }

}
