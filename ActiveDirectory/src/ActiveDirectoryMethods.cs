using System.DirectoryServices;

namespace ActiveDirectory
{
    public static class ActiveDirectoryMethods
    {
        /// <summary>
        /// The first value of the attribute (lowercase name) as text, or null when the entry has none.
        /// </summary>
        public static string GetPropertyFromSearchResult(SearchResult adSearchResult, string propertyName)
        {
            ResultPropertyValueCollection values = adSearchResult.Properties[propertyName];
            return values == null || values.Count == 0 ? null : values[0].ToString();
        }
    }
}
