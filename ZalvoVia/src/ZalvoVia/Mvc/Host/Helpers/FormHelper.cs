/*
 * Reads a typed component's value out of a form model's posted data and converts it to the
 * component's data type. It falls back to the component's DefaultValue when no posted value
 * applies.
 */
using TorveNor.Utilities;
using Welnotec.Components;
using System;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class FormHelper
    {
        public static TD GetDataFromModel<T, TD>(this TypedSilverlightComponentModel<T> model, Func<bool> shouldReturnDefaultIf = null) where T : DataContentBase<object, TD>
        {
            // Read as: no predicate, or a predicate that returns false; a predicate returning true
            // skips the form data.
            if ((shouldReturnDefaultIf != null && !shouldReturnDefaultIf()) || 
                shouldReturnDefaultIf == null)
            {
                if (model.IsForm && 
                    !string.IsNullOrEmpty(model.TypedComponent.DataName))
                {
                    var defaultValue = default(TD);
                    object val;
                    if (model.FormData != null && 
                        model.FormData.TryGetValue(model.TypedComponent.DataName, out val))
                    {
                        // For a nullable TD the value is converted to its inner type, so a posted
                        // "5" for int? becomes 5; values that are not IConvertible pass through
                        // unchanged, and a failed conversion throws.
                        object result = val;

                        //If our provided type is itself nullable, we need to get inner types
                        if (typeof(TD).IsNullable())
                        {
                            var innerType = typeof(TD).GetInnerType();
                            result = val is IConvertible ? Convert.ChangeType(val, innerType) : result;
                        }
                        else
                        {
                            result = val is IConvertible ? Convert.ChangeType(val, typeof(TD)) : val;
                        }
                        // A stored null yields default(TD), not the component's DefaultValue.
                        return (result == null) ? defaultValue : (TD)result;
                    }
                }
                
                return model.TypedComponent.DefaultValue;
            }
            return model.TypedComponent.DefaultValue;
        }
    }
}
