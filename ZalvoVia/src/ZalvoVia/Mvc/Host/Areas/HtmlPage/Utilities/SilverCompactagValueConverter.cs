using System;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.Design.Flow.Mapping;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    /// <summary>
    /// Converts object with Silverlight specific type to .NET value.
    /// </summary>
    public sealed class SilverCompactagValueConverter : IFormValueConverter
    {
        /// <summary>
        /// Converts html form string value to object with Silverlight specific type.
        /// </summary>
        /// <param name="value">A value</param>
        /// <param name="targetType">Flowchart type that identifies target java script value.</param>
        /// <returns>Converted value.</returns>
        public object Convert(string value, DecisionsType targetType)
        {
            // The whole value is used as the registry key and is not split or checked for empty.
            if (!(targetType is DecisionsNativeType))
                throw new InvalidOperationException("You can only use this converter to get a TagData[] value.");
            
            return DynamicObjectContextProvider.GetRegisteredObject(value);
        }
    }
}
