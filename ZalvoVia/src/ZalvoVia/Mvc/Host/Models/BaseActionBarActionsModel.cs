/*
 * Adds action data to the base counts and flag: override filters, a default action, entity, folder
 * and type identifiers, and arrays of entity actions and headers. The class does not keep a flag
 * in step with its data.
 */
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Report;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using Welnotec.Components.Page;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class BaseActionBarActionsModel : BaseActionBar
    {
        /// <summary>
        /// FilterActions and ActionFilters are set separately, so the flag can be true while the
        /// array is null.
        /// </summary>
        public bool FilterActions { get; set; }
        public ActionButtonOverride[] ActionFilters { get; set; }
        public bool HasDefaultAction { get; set; }
        public DefaultActionButtonInfo DefaultAction { get; set; }
        public bool ReloadActions { get; set; }
        public string ActionsSource { get; set; }
        public string EntityId { get; set; }
        public string FolderId { get; set; }
        public string EntityTypeName { get; set; }
        public bool ShowEntityActions { get; set; }
        public EntityReportAction[] EntityActions { get; set; }
        public ActionHeader[] ActionHeaders { get; set; }
    }

}
