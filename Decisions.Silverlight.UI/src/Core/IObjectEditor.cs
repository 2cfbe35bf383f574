using Decisions.Silverlight.UI.Contexts;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Core
{
    /// <summary>
    /// Editor for an entire element, i.e. a flow or rule.
    /// </summary>
    public interface IObjectEditor : IEditor
    {
        /// <summary>
        /// Called with the context, provider and editor information before the editor is used.
        /// </summary>
        void Initialize(ISilverContext context, IContextProvider provider, EditorInformation information);
    }
}
