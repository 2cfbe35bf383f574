using System;
using System.Linq;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Merge data loader for report fields (provides static tree of merge variables that represent report itself, connected data sources, fields etc)
    /// </summary>
    public class ReportFieldsMergeDataLoader : AbstractDataDescriptionsLoader
    {
        private DesignReportContext context;
        protected DesignReportContext Context{
            get { return context; }
        }

        /// <summary>
        /// Leaves the context null, and LoadDataDescriptions then throws on its cast; such
        /// instances, including ones made by Clone, can only answer HasField, which returns false.
        /// </summary>
        public ReportFieldsMergeDataLoader() : base(){
        }

        public ReportFieldsMergeDataLoader(DesignReportContext context)
        {
            this.context = context;
        }

        public override bool IsLoadingAsync
        {
            get { return true; }
        }

        /// <summary>
        /// Loads data descriptions
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public override DataDescription[] LoadDataDescriptions(String path){
            // The user context is read from the current call, so results depend on who is calling,
            // yet the base cache keys only on path.
            return Helpers.ServiceHolder.ReportService.GetDataDescriptions(ContextHolder.GetCurrentUserContext(), this.context.ReportContextID, path).ToArray();
        }

        internal virtual bool HasField(String fieldName){
            if (this.context != null){
                if (this.context.AvailableFields != null && this.context.AvailableFields.Any(s => s.FieldName == fieldName))
                    return true;
            }
            return false;
        }
    }
}
