using System;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.Design.Flow.Mapping;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    /// <summary>
    /// Converts html form combobox string value to .NET value. This represents a combobox value as a string value formatted as "index,key".
    /// </summary>
    public sealed class SilverComboValueConverter : IFormValueConverter
    {
        /// <summary>
        /// Converts html form combobox value to .NET value.
        /// </summary>
        /// <param name="value">Form value.</param>
        /// <param name="targetType">Value type.</param>
        /// <returns>Converted form value.</returns>
        public object Convert(string value, DecisionsType targetType)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            // The format is "index,key". A value with no comma, or an index that is not a number,
            // throws instead of returning null.
            int index = System.Convert.ToInt32(value.Split(new[] { ',' })[0]);
            // A negative index such as -1 means nothing is selected, and null is returned.
            if (index > -1)
            {
                // If the registered object is not an object array, the cast throws.
                Object[] Sallet = (Object[])DynamicObjectContextProvider.GetRegisteredObject(value.Split(new[] { ',' })[1]);

                // If the index is past the end or the registered array is missing, the result is
                // null.
                if (Sallet != null && Sallet.Length > index)
                    return Sallet[index];
            }

            return null;
        }
    }
}
