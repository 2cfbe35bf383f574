using System.ServiceModel;
using TorveNor.Design.Page.Layouts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Page
{
	/// <summary>
	/// Print export jobs: a layout is rendered to HTML, PDF or Excel on the server into a new folder; the client polls
	/// the job, then links to the result.
	/// </summary>
	[ServiceContract]
	public interface IPrintExportService
	{
		[OperationContract] string StartHtmlExportJob(AbstractUserContext userContext, ExportElement export);
		[OperationContract] string StartPDFExportJob(AbstractUserContext userContext, ExportElement export, PDFSettings settings);
		[OperationContract] string StartExcelExportJob(AbstractUserContext userContext, ExportElement export);
		[OperationContract] string StartExportJob(AbstractUserContext userContext, PrintContext context);
		[OperationContract] bool IsJobCompleted(AbstractUserContext userContext, string jobId);
		[OperationContract] string GetJobResult(AbstractUserContext userContext, string jobId);
		[OperationContract] long GetExportedFileSize(AbstractUserContext userContext, string folderId);
	}
}
