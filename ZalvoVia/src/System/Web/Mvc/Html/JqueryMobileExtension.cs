/*
 * An HTML helper that renders a boolean model property as a two-option drop-down, with the "off"
 * choice first and the "on" choice second, so it can be styled as a flip switch.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc.Html;
using System.Linq.Expressions;
using System.Web.Routing;
using System.Web;
using System.Web.Mvc;

namespace System.Web.Mvc.Html
{
    public static class JqueryMobileExtension
    {
        public static MvcHtmlString FlipSwitchFor<TModel, TProperty> (this HtmlHelper<TModel> htmlHelper, Expression<Func<TModel,TProperty>> expression, object htmlAttributes, string trueText = "ON", string falseText = "OFF")
        {
            var modelMetadata = ModelMetadata.FromLambdaExpression(expression, htmlHelper.ViewData);

            // The model value must be a boxed bool or null, and null counts as unchecked; any
            // other type makes this cast throw.
            var isChecked = (bool)(modelMetadata.Model ?? false);

            // The values "False" and "True" match how bool prints, so the posted choice can be
            // read back as a bool.
            var selectListItems =  new List<SelectListItem>
            {
                new SelectListItem { Text = falseText, Value = "False", Selected = !isChecked  },
                new SelectListItem { Text = trueText, Value = "True", Selected = isChecked }
            };
            return htmlHelper.DropDownListFor(expression, selectListItems, htmlAttributes);
        }
    }
}
