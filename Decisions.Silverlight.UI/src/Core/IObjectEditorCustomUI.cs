/*
 * Object editor that also runs a custom UI against a context through Execute.
 */
using Decisions.Silverlight.UI.Contexts;

namespace Decisions.Silverlight.UI.Core
{
    public interface IObjectEditorCustomUI : IObjectEditor, IEditor
    {
        void Execute(ISilverContext context);
    }
}
