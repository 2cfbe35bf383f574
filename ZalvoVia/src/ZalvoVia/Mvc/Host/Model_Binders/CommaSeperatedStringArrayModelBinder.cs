/*
 * Binds a request value to a string array by splitting it on commas.
 */
using System.Web.Mvc;
using System;

namespace ZalvoVia.Mvc.Host.Model_Binders
{
    public class CommaSeperatedStringArrayModelBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {

            var requestedParam = bindingContext.ModelName;

            var inputValues = bindingContext.ValueProvider.GetValue(requestedParam);
            if (inputValues == null || String.IsNullOrEmpty(inputValues.AttemptedValue))
                return null;

            // Pieces are not trimmed and empty pieces remain, so "a, b," yields "a", " b" and "";
            // a missing or empty value binds to null rather than an empty array.
            return inputValues.AttemptedValue.Split(',');
        }
    }
   
    
}
