using TorveNor.Design.Page.Layouts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Page
{
	public class PrintExportServiceClient : ServiceClient<IPrintExportService>
	{
		public string StartHtmlExportJob(AbstractUserContext userContext, ExportElement export) { return Call(s => s.StartHtmlExportJob(userContext, export)); }
		public string StartPDFExportJob(AbstractUserContext userContext, ExportElement export, PDFSettings settings) { return Call(s => s.StartPDFExportJob(userContext, export, settings)); }
		public string StartExcelExportJob(AbstractUserContext userContext, ExportElement export) { return Call(s => s.StartExcelExportJob(userContext, export)); }
		public string StartExportJob(AbstractUserContext userContext, PrintContext context) { return Call(s => s.StartExportJob(userContext, context)); }
		public bool IsJobCompleted(AbstractUserContext userContext, string jobId) { return Call(s => s.IsJobCompleted(userContext, jobId)); }
		public string GetJobResult(AbstractUserContext userContext, string jobId) { return Call(s => s.GetJobResult(userContext, jobId)); }
		public long GetExportedFileSize(AbstractUserContext userContext, string folderId) { return Call(s => s.GetExportedFileSize(userContext, folderId)); }
	}
}
