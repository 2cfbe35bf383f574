/*
 * Pairs a grid editor model with a context provider node and a flag that tells editing from
 * adding.
 */
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class DynamicGridRowEditorModel
    {
        public DynamicGridEditorModel GridEditorModel { get; set; }

        public ContextProviderNodeModel ContextProviderNode { get; set; }

        public bool IsEdit { get; set; }
    }
}
