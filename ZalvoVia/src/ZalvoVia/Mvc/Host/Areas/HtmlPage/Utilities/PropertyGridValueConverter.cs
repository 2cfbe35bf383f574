using System;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    /// <summary>
    /// Converts html form value to PropertyGrid' GetEditableObject or GetEditableObject<T> call result.
    /// </summary>
    public sealed class PropertyGridValueConverter : IFormValueConverter
    {
        /// <summary>
        /// Converts html form value to the edited object.
        /// </summary>
        /// <param name="value">A value</param>
        /// <param name="targetType">Flowchart type that identifies target java script value.</param>
        /// <returns>Valid javascript value of T type.</returns>
        public object Convert(string value, DecisionsType targetType)
        {
            // Any DecisionsNativeType is accepted. Other DecisionsType kinds throw.
            if (!(targetType is DecisionsNativeType))
                throw new InvalidOperationException("You can only use this converter to get a ApprovalChain value.");

            if (string.IsNullOrEmpty(value))
                return null;

            // The value is expected as "editKey,registeredKey". A value with no comma throws an
            // IndexOutOfRangeException on values[1].
            string[] values = value.Split(new[] { ',' });
            var target = (DynamicObjectContextProvider.GetRegisteredObject(values[1]));

            FormEditServiceClient client = new FormEditServiceClient();
            var userContext = Security.ContextHolder.GetCurrentUserContext();
            // The object read from the registry is replaced by the edited object from the form
            // edit service. The first part of the value selects it.
            var pair = client.GetEditedObject(userContext, values[0]);

            target = pair.OutputValue;
            return target;
        }
    }
}
