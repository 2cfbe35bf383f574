/*
 * Binds a DataPair from the request values named {ModelName}.Name and {ModelName}.OutputValue,
 * turning the output value into a DateTime when it looks like an ISO-style date. Both values must
 * be present or the binder returns null. The regex only screens candidates; DateTime.TryParse
 * decides, and when it fails the original string is kept.
 */
using System.Web.Mvc;
using System;

namespace ZalvoVia.Mvc.Host.Model_Binders {
    using System.Text.RegularExpressions;
    using TorveNor.ServiceLayer.Services.ContextData;

    public class DataPairParameterModelBinder : IModelBinder
    {
        /// <summary>
        /// Unanchored and wrapped in \w*, so it matches any string containing a year, month and day
        /// with optional separators, such as "2021-03-15T10:20:30Z", with an optional time and
        /// zone.
        /// </summary>
        private const string ISODateRegex = @"\w*(\d{4})\D?(0[1-9]|1[0-2])\D?([12]\d|0[1-9]|3[01])(\D?([01]\d|2[0-3])\D?([0-5]\d)\D?([0-5]\d)?\D?(\d{3})?([zZ]|([\+-])([01]\d|2[0-3])\D?([0-5]\d)?)?)?\w*";

        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var outputValue = string.Format("{0}.OutputValue", bindingContext.ModelName);
            var inputValues = bindingContext.ValueProvider.GetValue(outputValue);

            var name = string.Format("{0}.Name", bindingContext.ModelName);
            var nameValue = bindingContext.ValueProvider.GetValue(name);
            if (inputValues == null || nameValue == null)
            {
                return null;
            }

            var parsedValue = this.ParseDate(inputValues.RawValue);

            return new DataPair() { Name = nameValue.AttemptedValue, OutputValue = parsedValue };
        }

        /// <summary>
        /// Non-string and empty values pass through unchanged; only strings matching the pattern
        /// are handed to ProcessDateStrings.
        /// </summary>
        public object ParseDate(object value)
        {
            var currentValue = value as string;
            if (!string.IsNullOrEmpty(currentValue))
            {
                var hasDate = Regex.IsMatch(currentValue, DataPairParameterModelBinder.ISODateRegex);

                if (hasDate)
                {
                    return DataPairParameterModelBinder.ProcessDateStrings(currentValue);
                }
            }

            return value;
        }

        private static object ProcessDateStrings(string match)
        {
            DateTime result = DateTime.MinValue;
            // TryParse uses the current culture; when it fails the original text is returned, so a
            // matching but unparseable string stays a string.
            if (DateTime.TryParse(match, out result))
            {
                return result;
            }

            return match;
        }

    }
}
