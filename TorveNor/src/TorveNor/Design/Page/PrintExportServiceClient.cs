using System.ServiceModel;
using TorveNor.Design.Page.Layouts;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Page
{
	/// <summary>Client of the print export service (its endpoint comes from the client's configuration).</summary>
	public class PrintExportServiceClient : ClientBase<IPrintExportService>, IPrintExportService
	{
		public string StartHtmlExportJob(AbstractUserContext userContext, ExportElement export) => Channel.StartHtmlExportJob(userContext, export);
		public string StartPDFExportJob(AbstractUserContext userContext, ExportElement export, PDFSettings settings) => Channel.StartPDFExportJob(userContext, export, settings);
		public string StartExcelExportJob(AbstractUserContext userContext, ExportElement export) => Channel.StartExcelExportJob(userContext, export);
		public bool IsJobCompleted(AbstractUserContext userContext, string jobId) => Channel.IsJobCompleted(userContext, jobId);
		public string GetJobResult(AbstractUserContext userContext, string jobId) => Channel.GetJobResult(userContext, jobId);
		public long GetExportedFileSize(AbstractUserContext userContext, string folderId) => Channel.GetExportedFileSize(userContext, folderId);
		public void SendExportedFileInEmail(AbstractUserContext userContext, string folderId, SimpleEmail mail) => Channel.SendExportedFileInEmail(userContext, folderId, mail);
	}
}
