/*
 * Carries a context provider node with the instance, context and report context identifiers used
 * when editing column information.
 */
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
namespace ZalvoVia.Mvc.Host.Models
{
    public class EditColumnInformationModel
    {
        public ContextProviderNodeModel ContextInformation { get; set; }
        public string InstanceId { get; set; }
        public string ContextId { get; set; }
        public string ReportContextId { get; set; }
        public EditColumnInformationModel()
        {
        }
    }
}
