/*
 * Single-method contract that converts a string form value into an object of the requested
 * DecisionsType.
 */
using System;
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;
using TorveNor;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;
using TorveNor.Design.Flow.Mapping;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    public interface IFormValueConverter
    {
        object Convert(string value, DecisionsType targetType);
    }
}
