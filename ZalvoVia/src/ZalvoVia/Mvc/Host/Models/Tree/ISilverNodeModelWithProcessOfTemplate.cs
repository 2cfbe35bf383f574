using System.Linq;

namespace ZalvoVia.Mvc.Host.Models.Tree
{
    /// <summary>
    /// A node that lists which template children it uses.
    /// </summary>
    public interface ISilverNodeModelWithProcessOfTemplate
    {
        /// <summary>
        /// Use for signing what children are being used from the HtmlDataNode attribute of the object
        /// </summary>
        string[] TemplateChildren { get; }
    }
}
