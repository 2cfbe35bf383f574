using System;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    /// <summary>
    /// Converts html form value to value of T type.
    /// </summary>
    public sealed class ReflectionContextValueConverter : IFormValueConverter
    {
        /// <summary>
        /// Converts html form value to the edited target object.
        /// </summary>
        /// <param name="value">A value</param>
        /// <param name="targetType">Flowchart type that identifies target java script value.</param>
        /// <returns>Valid javascript value of T type.</returns>
        public object Convert(string value, DecisionsType targetType)
        {
            if (!(targetType is DecisionsNativeType))
                throw new InvalidOperationException("You can only use this converter to get a value.");

            if (string.IsNullOrEmpty(value))
                return null;

            // Accept completes the pending edit for this key. The edited object is only returned
            // when the provider is a ReflectionContextProvider; any other provider gives null.
            IContextProvider ctxProvider = DynamicObjectContextProvider.EditComplete(value, EditCompleteType.Accept);

            ReflectionContextProvider provider = ctxProvider as ReflectionContextProvider;
            return provider != null ? provider.Target : null;
        }
    }
}
