using System;
using TorveNor.Design.Flow.Mapping;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    /// <summary>
    /// Converts html form string value to string[].
    /// </summary>
    public sealed class FormStringArrayValueConverter : IFormValueConverter
    {
        /// <summary>
        /// Converts html form string value to string[].
        /// </summary>
        /// <param name="value">A value</param>
        /// <param name="targetType">Flowchart type that identifies target java script value.</param>
        /// <returns>Valid javascript value of string[] type.</returns>
        public object Convert(string value, DecisionsType targetType)
        {
            // Only a native target of string is accepted, because the elements are strings while
            // the result is the array.
            if (!(targetType is DecisionsNativeType) || ((DecisionsNativeType)targetType).ToNativeType() != typeof(string))
                throw new InvalidOperationException("You can only use this converter to get a string[] value.");

            // A missing value gives an empty array, not null.
            if (string.IsNullOrEmpty(value))
                return new string[0];
            
            // No trimming is done and empty entries are kept, so "a,,b" gives three elements, the
            // middle one empty.
            var values = value.Split(new[] { ',' });
            var dest = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                dest[i] = values[i];
            }

            return dest;
        }
    }
}
