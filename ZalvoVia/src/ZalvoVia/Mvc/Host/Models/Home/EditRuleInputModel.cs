/*
 * Input carrying a context id and a property-grid node model together.
 */
using ZalvoVia.Mvc.Host.Models.PropertyGrid;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class EditRuleInputModel
    {
        public string ContextId { get; set; }
        public ContextProviderNodeModel NodeModel { get; set; }
    }
}
