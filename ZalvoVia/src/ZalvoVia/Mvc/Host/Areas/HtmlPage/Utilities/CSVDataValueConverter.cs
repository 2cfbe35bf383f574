/*
 * Converts a form string key into the FileData object that DynamicObjectContextProvider registered
 * under it, ignoring targetType.
 */
using System;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.Data.DataTypes;
using TorveNor.Design.Flow.Mapping;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    public sealed class CSVDataValueConverter : IFormValueConverter
    {
        public object Convert(string value, DecisionsType targetType)
        {
            FileData fileData = null;

            // Blank input skips the lookup, and a registered object that is not FileData also
            // gives null.
            if (string.IsNullOrWhiteSpace(value) == false)
            {
                fileData = DynamicObjectContextProvider.GetRegisteredObject(value) as FileData;
                return fileData;
            }
            return null;
        }
    }
}
