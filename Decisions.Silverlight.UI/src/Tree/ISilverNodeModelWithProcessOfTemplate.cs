/*
 * Node model naming its template children and taking a dictionary of template children keyed by
 * string.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace Decisions.Silverlight.UI.Tree
{
    public interface ISilverNodeModelWithProcessOfTemplate
    {
        string[] TemplateChildren { get; }

        void ProcessTemplate(IDictionary<string, DependencyObject> templateChildren);
    }
}
