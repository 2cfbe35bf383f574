/*
 * Binds a request value loosely: a value DateTime.Parse accepts becomes a DateTime, and anything
 * else stays the raw string.
 */
using System.Web.Mvc;
using System;

namespace ZalvoVia.Mvc.Host.Model_Binders
{
    public class DynamicParameterModelBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var requestedParam = bindingContext.ModelName;

            var inputValues = bindingContext.ValueProvider.GetValue(requestedParam);
            if (inputValues == null || String.IsNullOrEmpty(inputValues.AttemptedValue))
                return null;

            // Any parse exception is swallowed, so "2021-03-15" binds as a DateTime, "abc" as the
            // string "abc", and a missing or empty value as null.
            try
            {
                DateTime date = DateTime.Parse(inputValues.AttemptedValue);
                return date;
            }
            catch (Exception)
            {
            }

            return inputValues.AttemptedValue;
        }
    }
}
