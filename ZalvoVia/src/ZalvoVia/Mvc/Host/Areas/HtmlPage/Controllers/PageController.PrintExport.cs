/*
 * Serves the page designer's ad hoc chart, print, export, email, image and approval dialogs on the
 * page controller. Print preview and the email window both turn the posted PrintExportModel into
 * PrintExportSettings, start a job on the print-export service and block until it yields a result
 * id, which the email path then sizes and sends. Approval actions edit an ApprovalChain held in
 * the dynamic object registry: each fetches it by context id, changes its Levels or Approvers
 * arrays, then unregisters and re-registers it under the id without its "DynamicContextID_"
 * prefix. Image actions store an upload as a folder document and read it back as a base64 data
 * URI.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor.Data.DataTypes;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Approvals;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Services.Groups;
using TorveNor.ServiceLayer.Services.Relations;
using Welnotec.Components.Page.ReportViewer;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// Builds the add-chart dialog from the report's sub-totals, always placing a Count on the
        /// first grouped field first; countByField and groupBy reach only the ViewBag, and folderId
        /// is used only in the registry key.
        /// </summary>
        public ActionResult AddAdHocChartWindow(string reportId, string folderId,  string componentId, string instanceId, string countByField, string groupBy)
        {
            ViewData["ReportId"] = reportId;
            ViewData["ComponentId"] = componentId;
            ViewData["InstanceId"] = instanceId;
            ViewBag.CountByField = countByField;
            ViewBag.GroupBy = groupBy;

            ReportViewContext reportViewContext = new ReportViewContext();
            // Reuses a report view context already registered for this report and folder under the
            // "_Default" key, so the dialog sees the viewer's current groups and sub-totals;
            // otherwise a fresh one is built.
            object regObject = DynamicObjectContextProvider.GetRegisteredObject("DynamicContextID_" + reportId + "_" + folderId + "_Default");

            if (regObject != null)
            {
                reportViewContext = (ReportViewContext)regObject;
            }
            else
            {
                ReportViewServiceClient reportViewServices = ServiceHolder.ReportViewService;
                ReportViewConfiguration configuration = new ReportViewConfiguration();
                // Passes the ContextId of the empty context created above together with a new
                // default configuration, so the result reflects the report's saved definition
                // rather than any user changes.
                reportViewContext = reportViewServices.BuildReportViewInfo(ContextHolder.GetCurrentUserContext(),
                                                reportId, null, reportViewContext.ContextId, null, configuration, 0, ReportTextOutputType.Text);
            }
            // With no groups the count field name is the empty string, so no sub-total is dropped
            // below apart from one whose FieldName is also empty.
            string firstGroup = reportViewContext.Configuration.Groups.Count() > 0 ? reportViewContext.Configuration.Groups[0] : "";
            SubCalcFieldDefinition countByDefinition = new SubCalcFieldDefinition { FieldName = firstGroup, TypeOfCalc = CalculationType.Count };
            List<SubCalcFieldDefinition> subCalcs = new List<SubCalcFieldDefinition>();

            // Drops every sub-total on the counted field, whatever its calculation type, so it is
            // never listed twice. Example: groups [Region], sub-totals [Region Sum, Amount Sum]
            // give [Region Count, Amount Sum] once the insert below has run.
            foreach (SubCalcFieldDefinition subCalc in reportViewContext.SubTotals)
            {
                // Null field names are skipped before Equals is called on them, so they never
                // reach the dialog.
                if (subCalc.FieldName == null) { continue; }
                if (!subCalc.FieldName.Equals(countByDefinition.FieldName)) 
                { 
                    subCalcs.Add(subCalc); 
                }
            }
            subCalcs.Insert(0, countByDefinition);// To make sure that the count by field always comes at the 0th index.

            // Every known chart type except NoChart is offered.
            AddChartDialogContent addChartDialogContent = new AddChartDialogContent(subCalcs.ToArray(), ChartHost.KnownCharts.Where(kvp=>kvp.Key != ChartType.NoChart)); 
            return View("~/Areas/HtmlPage/Views/Page/_AddAdHocChart.cshtml", addChartDialogContent);
        }

        /// <summary>
        /// Returns as JSON the id produced by the export job, not the exported content; the client
        /// then loads the preview through that id.
        /// </summary>
        public ActionResult PrintButtonPreview(PrintExportModel model)
        {
            PrintExportSettings settings = GetPrintSetitngs(model.FolderId, model.PageOrReportContextId, model.IsPage, model.PrintExporterType,
                                            model.SelectedView, model.TemplateId, model.PageSize, model.PageOrientation);

            // Data holds runtime values posted as JSON and becomes a name-to-DataPair[] map. A
            // blank string leaves RuntimeData unset.
            if (!string.IsNullOrEmpty(model.Data))
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer(); 
                settings.RuntimeData = serializer.Deserialize<Dictionary<string, DataPair[]>>(model.Data);
            }

            string exportedFolderId = GetExportedReportPreview(model.FolderId, model.PrintExporterType, settings);
            return Json(exportedFolderId);
        }

        /// <summary>
        /// Blocks the request until the export job finishes. printExporterType is not read here;
        /// the export type comes from settings, built by GetPrintSetitngs.
        /// </summary>
        private string GetExportedReportPreview(string currentFolderId, string printExporterType, PrintExportSettings settings)
        {
            string exportUrl = string.Empty;

            PrintExportServiceClient service = new PrintExportServiceClient();
            string jobId = null;

            PrintContext context = new PrintContext();
            context.FolderId = currentFolderId;
            // With null settings only FolderId is set, so the job runs on the service's defaults
            // for everything else.
            if (settings != null)
            {
                context.ExportType = settings.ExportType;
                // A report export addresses the job by report context id and view, while a page
                // export addresses it by registration id and may carry runtime data; the unused
                // pair is set to empty strings.
                if (!settings.IsPage)
                {
                    context.ReportContextId = settings.PageOrReportContextId;
                    context.SelectedView = settings.SelectedView;
                    context.RegistrationId = string.Empty;
                }
                else
                {
                    context.ReportContextId = string.Empty;
                    context.SelectedView = string.Empty;
                    context.RegistrationId = settings.PageOrReportContextId;
                    // An empty map is sent as null, so the service sees only two states, data or
                    // none.
                    context.RuntimeData = (settings.RuntimeData != null && settings.RuntimeData.Count > 0) ? settings.RuntimeData : null;
                }
                context.TemplateId = settings.PrintTemplateId;
                context.PageOrientation = settings.PageOrientation;
                context.PageSize = settings.PageSize;
            }

            jobId = service.StartExportJob(ContextHolder.GetCurrentUserContext(), context);

            // Polls job status back to back, with no wait between calls, until the job reports
            // completion with a non-blank result; a completed job whose result is blank keeps the
            // loop running.
            do
            {
                if (service.IsJobCompleted(ContextHolder.GetCurrentUserContext(), jobId))
                {
                    exportUrl = service.GetJobResult(ContextHolder.GetCurrentUserContext(), jobId);
                    break;
                }
            }
            while (string.IsNullOrWhiteSpace(exportUrl));

            return exportUrl;
        }

        /// <summary>
        /// Turns the client's display strings into service values. Views: "Data Grid", "Matrix",
        /// "Cells" and "Calendar" are bracketed as given, "Text Summary" becomes "[Text]", "Blurb
        /// Summary" becomes "[Blurb]", null becomes "[Default]", and any other string passes
        /// through unchanged.
        /// </summary>
        private PrintExportSettings GetPrintSetitngs(string folderId, string pageOrReportContextId, bool isPage, string exportedType, 
            string selectedView, string templateId, string pageSize, string pageOrientation)
        {
            string printSelectedViewMode = null;
            switch (selectedView)
            {
                case "Data Grid":
                case "Matrix":
                case "Cells":
                case "Calendar":
                    printSelectedViewMode = string.Format("[{0}]", selectedView);
                    break;
                case "Text Summary":
                    printSelectedViewMode = string.Format("[{0}]", "Text");
                    break;
                case "Blurb Summary":
                    printSelectedViewMode = string.Format("[{0}]", "Blurb");
                    break;
                default:
                    printSelectedViewMode = selectedView ?? "[Default]";
                    break;
            }

            PrintContextType exportType;

            // The match is case-sensitive: "xls" gives Excel and "pdf" gives PDF, while "PDF",
            // null or anything else falls back to HTML.
            switch (exportedType)
            {
                case "xls":
                    exportType = PrintContextType.XlsExport;
                    break;
                case "pdf":
                    exportType = PrintContextType.PdfExport;
                    break;
                default:
                    exportType = PrintContextType.HtmlExport;
                    break;
            }

            // Blank template ids become null, so the service applies no template rather than
            // looking one up by an empty id.
            if (string.IsNullOrWhiteSpace(templateId))
                templateId = null;
            // Blank or "[Default]" leaves the size and orientation null so the service default
            // applies; any other value must be an exact enum member name, since Enum.Parse throws
            // ArgumentException otherwise.
            PDFPageSize? printPdfSettingPageSize = (!string.IsNullOrWhiteSpace(pageSize) && pageSize != "[Default]") ? (PDFPageSize?)Enum.Parse(typeof(PDFPageSize), pageSize) : null;
            PDFPageOrientation? printPdfSettingOrientation = (!string.IsNullOrWhiteSpace(pageOrientation) && pageOrientation != "[Default]") ? (PDFPageOrientation?)Enum.Parse(typeof(PDFPageOrientation), pageOrientation) : null;

            return new PrintExportSettings(folderId, isPage, pageOrReportContextId, exportType, printSelectedViewMode, templateId, printPdfSettingPageSize, printPdfSettingOrientation);
        }


        /// <summary>
        /// Maps a report output mode to an ExportReportView element. Only "Grid", "Text" and
        /// "Blurb" are recognised; any other mode returns null.
        /// </summary>
        private TorveNor.Design.Page.Layouts.ExportElement Export(string currentFolderId, string reportId, string outputmode, string selectedMode)
        {
            ExportElement export = null;

            if (!string.IsNullOrEmpty(selectedMode))
            {
                // Wraps a bare view name in brackets to match the bracketed form GetPrintSetitngs
                // produces, e.g. "Matrix" becomes "[Matrix]"; names already holding "[" are kept.
                if (!selectedMode.Contains("["))
                    selectedMode = string.Format("[{0}]", selectedMode);
            }

            PrintExportContext context = new PrintExportContext(currentFolderId, selectedMode);
            OutputMode outputMode = OutputMode.None;

            if (outputmode == "Grid")
                outputMode = OutputMode.Grid;
            else if (outputmode == "Text")
                outputMode = OutputMode.Text;
            else if (outputmode == "Blurb")
                outputMode = OutputMode.Blurb;

            if (outputMode == OutputMode.Grid)
            {
                export = new ExportReportView
                {
                    FolderId = currentFolderId,
                    ReportId = reportId,
                    OutputType = ExportReportViewType.Grid,
                };
            }
            else if (outputMode == OutputMode.Blurb || outputMode == OutputMode.Text)
            {
                ExportReportView exp = new ExportReportView()
                {
                    FolderId = currentFolderId,
                    ReportId = reportId,
                };
                if (outputMode == OutputMode.Blurb)
                    exp.OutputType = ExportReportViewType.Blurb;
                else if (outputMode == OutputMode.Text)
                    exp.OutputType = ExportReportViewType.Text;
                export = exp;
            }
            return export;
        }

        /// <summary>
        /// Runs the same export as PrintButtonPreview, then renders the email dialog with the
        /// result id and the file's size so the send step can attach the already exported file.
        /// </summary>
        public ActionResult GetSendEmailWindow(PrintExportModel model)
        {
            PrintExportSettings settings = GetPrintSetitngs(model.FolderId, model.PageOrReportContextId, model.IsPage, model.PrintExporterType,
                                            model.SelectedView, model.TemplateId, model.PageSize, model.PageOrientation);

            if (!string.IsNullOrEmpty(model.Data))
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                settings.RuntimeData = serializer.Deserialize<Dictionary<string, DataPair[]>>(model.Data);
            }

            string exportedFolderId = GetExportedReportPreview(model.FolderId, model.PrintExporterType, settings);
            SendEmailModel sendEmailModel = new SendEmailModel();
            sendEmailModel.InstanceId = model.InstanceId;
            sendEmailModel.ExportedFolderId = exportedFolderId;

            PrintExportServiceClient service = new PrintExportServiceClient();
            sendEmailModel.AttchedFileSize = service.GetExportedFileSize(ContextHolder.GetCurrentUserContext(), exportedFolderId);
            // PrintExporterType must be non-null here because ToUpper is called on it; "pdf" gives
            // the file name "Exported PDF".
            sendEmailModel.AttachedFileName = "Exported " + model.PrintExporterType.ToUpper();

            return View("~/Areas/HtmlPage/Views/Page/_SendEmailWindow.cshtml", sendEmailModel);
        }

        /// <summary>
        /// On valid input the service mails the file exported earlier under ExportedFolderId and
        /// the action returns null; invalid input returns the validation result for the Ajax caller
        /// instead.
        /// </summary>
        public ActionResult SendExportedFileInEmail(SendEmailModel model)
        {
            if (ModelState.IsValid)
            {
                string message = null;
                // The message arrives URL-encoded and is decoded once, then used as both the text
                // and the HTML body; a blank message leaves both bodies null.
                if (!string.IsNullOrWhiteSpace(model.Message))
                {
                    message = HttpUtility.UrlDecode(model.Message);
                }
                SimpleEmail email = new SimpleEmail();
                email.To = model.To;
                email.Subject = model.Subject;
                email.TextBody = message;
                email.HtmlBody = message;

                PrintExportServiceClient service = new PrintExportServiceClient();
                service.SendExportedFileInEmail(
                                ContextHolder.GetCurrentUserContext(), model.ExportedFolderId, email);
            }
            else
            {
                return ControllerExtentions.GetAjaxModelValidationResult(this, null);
            }

            return null;
        }


        public ActionResult ImageViewerSilverPartChangeImage(string folderId)
        {
            // The upload's file name comes from the "qqfile" request value and the file bytes are
            // the raw request body.
            string fileName = Request["qqfile"];
            // The extension is the text after the last dot, so "logo.png" gives "png" and a name
            // without a dot gives the whole name.
            string extension = fileName.Split('.').Last();
            // The document id is the folder id plus ".image", so each folder holds one image
            // document under that id and a later upload addresses the same id.
            Document document = new Document { EntityFolderID = folderId, DocumentName = fileName, DocumentType = extension, DocumentID = string.Format("{0}.image", folderId) };

            // The buffer is sized from the stream length, so the request body is read into memory
            // in one piece.
            var data = new byte[Request.InputStream.Length];
            var recordsToRead = Request.InputStream.Read(data, 0, Convert.ToInt32(Request.InputStream.Length));

            FileData filedata = new FileData { Contents = data, FileName = fileName };

            DocumentServiceClient service = new DocumentServiceClient();
            service.AddDocumentInFolder(ContextHolder.GetCurrentUserContext(), document, filedata);
            return Json("success");
        }

        /// <summary>
        /// Returns four strings in order: scaled height, scaled width, top margin and left margin,
        /// the margins centring the image inside the parent box.
        /// </summary>
        public JsonResult GetImageSize(string image, string parentheight, string parentWidth)
        {
            List<string> imageSizeAndMargin = new List<string>();
            // The image arrives base64-encoded and is decoded before measuring; invalid base64
            // throws FormatException.
            byte[] imageData = Convert.FromBase64String(image);
            // Parent sizes are parsed as decimal first, so fractional values such as "200.5" are
            // accepted; Convert.ToInt32 then rounds half to even, giving 200.
            Size imageSize = imageData.GetImageSize(Convert.ToInt32(Convert.ToDecimal(parentWidth)), Convert.ToInt32(Convert.ToDecimal(parentheight)));
            imageSizeAndMargin.Add(imageSize.Height.ToString());
            imageSizeAndMargin.Add(imageSize.Width.ToString());
            // Each margin is half the leftover space, with integer division. Example: parent 300
            // wide by 200 high and a returned size of 150 by 100 give ["100","150","50","75"].
            imageSizeAndMargin.Add(((Convert.ToInt32(Convert.ToDecimal(parentheight)) - imageSize.Height) / 2).ToString());
            imageSizeAndMargin.Add(((Convert.ToInt32(Convert.ToDecimal(parentWidth)) - imageSize.Width) / 2).ToString());
            return Json(imageSizeAndMargin.ToArray(), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Loads the document's bytes and returns them as a data URI ready for an img src.
        /// </summary>
        public string GetImageViewerSilverPartImageSRC(string documentID)
        {
            DocumentServiceClient service = new DocumentServiceClient();
            FileData filedata = service.GetDocumentData(ContextHolder.GetCurrentUserContext(), documentID);
            string image = null;
            byte[] imageBytes = filedata.Contents;
            string base64string = Convert.ToBase64String(imageBytes);
            // The MIME type is fixed as image/jpeg whatever extension the document was stored
            // with.
            image = string.Format("data:image/jpeg;base64,{0}", base64string);
            return image;
        }

        /// <summary>
        /// Looks up users, groups and relations matching the criteria, asking each search for at
        /// most 10 results, and returns them as one list in that order, each tagged with its type
        /// name.
        /// </summary>
        public JsonResult GetApprovalList(string criteria)
        {
            // Blank criteria return null, so no search runs and no JSON body is produced.
            if (string.IsNullOrWhiteSpace(criteria))
            {
                return null;
            }
            List<Approver> approverNamesList = new List<Approver>();
            var context = ContextHolder.GetCurrentUserContext();

            AccountSearchReturn AccountResults = ServiceHolder.AccountService.SearchAccounts(context, criteria, null, null, 10);
            // A null result or an empty identifier array contributes nothing, so one search
            // returning no matches does not stop the others.
            if (AccountResults != null)
            {
                if (AccountResults.AccountIdentifiers != null && AccountResults.AccountIdentifiers.Length > 0)
                {
                    foreach (AccountIdentifier user in AccountResults.AccountIdentifiers)
                    {
                        approverNamesList.Add(new Approver { ApproverType = "User", ApproverName = user.Name });
                    }
                }
            }

            GroupServiceClient groupSearch = new GroupServiceClient();
            GroupSearchReturn groupSearchResults = groupSearch.SearchGroups(context, criteria, 10);
            if (groupSearchResults != null)
            {
                if (groupSearchResults.GroupIdentifiers != null && groupSearchResults.GroupIdentifiers.Length > 0)
                {
                    foreach (GroupIdentifier group in groupSearchResults.GroupIdentifiers)
                    {
                        approverNamesList.Add(new Approver { ApproverType = "Group", ApproverName = group.Name });
                    }
                }
            }

            RelationServiceClient relationSearchClient = new RelationServiceClient();
            RelationSearchReturn relationSearchResults = relationSearchClient.SearchRelations(context, criteria, 10);
            if (relationSearchResults != null)
            {
                if (relationSearchResults.RelationIdentifiers != null && relationSearchResults.RelationIdentifiers.Length > 0)
                {
                    foreach (RelationIdentifier relation in relationSearchResults.RelationIdentifiers)
                    {
                        approverNamesList.Add(new Approver { ApproverType = "Relation", ApproverName = relation.Name });
                    }
                }
            }

            return Json(approverNamesList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Adds an approval level to the registered ApprovalChain when the requested level index
        /// lies past the end. Example: with 2 levels, "2" appends a new level at index 2, while "1"
        /// leaves the chain as it is.
        /// </summary>
        public void CreateControlInContext(string contextId, string approvalControlLevel)
        {
            ApprovalChain userContext = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
            ApprovalData[] levels = null;

            // A chain with no levels gets exactly one new level whatever index was requested.
            if (userContext.Levels == null)
            {
                Array.Resize(ref levels, 1);
                levels[0] = new ApprovalData();
            }
            else
            {
                levels = userContext.Levels;
                if (!(userContext.Levels.Length > Int32.Parse(approvalControlLevel)))
                {
                    Array.Resize(ref levels, userContext.Levels.Length + 1);
                    levels[userContext.Levels.Length] = new ApprovalData();
                }
            }
            userContext.Levels = levels;

            // The chain is stored again under the id with the "DynamicContextID_" prefix removed,
            // while the lookup above used the full id as passed in.
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", string.Empty));
            DynamicObjectContextProvider.RegisterDynamicObjectContext(userContext, contextId.Replace("DynamicContextID_", string.Empty));
        }
        public void DeleteControlInContext(string contextId, string approvalControlLevel)
        {
            ApprovalChain userContext = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
            // Keeps every level except the one at the given index, so an index outside the array
            // leaves the levels unchanged.
            userContext.Levels = userContext.Levels.Where((val, ind) => ind != Int32.Parse(approvalControlLevel)).ToArray();
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", string.Empty));
            DynamicObjectContextProvider.RegisterDynamicObjectContext(userContext, contextId.Replace("DynamicContextID_", string.Empty));
        }
        /// <summary>
        /// Adds an approver to the level at approvalControlLevel. approvalLevel is the approver's
        /// position: the approver is appended only when that position lies past the end; otherwise
        /// the existing list is kept and the new approver is not stored.
        /// </summary>
        public void AddApprovalInContext(string contextId, string approverName, string approverType, string approvalLevel, string approvalControlLevel)
        {
            ApprovalChain userContext = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
            ApproverInfo[] approvers = null;

            // A level with no approvers starts a one-element list holding this approver, whatever
            // approvalLevel was given.
            if (userContext.Levels[Int32.Parse(approvalControlLevel)].Approvers == null)
            {
                Array.Resize(ref approvers, 1);
                approvers[0] = new ApproverInfo { Name = approverName, Type = GetApproverType(approverType) };
            }
            else
            {
                approvers = userContext.Levels[Int32.Parse(approvalControlLevel)].Approvers;
                // Example: with one approver, approvalLevel "1" appends the new one at index 1,
                // while "0" leaves the list unchanged.
                if (!(approvers.Length > Int32.Parse(approvalLevel)))
                {
                    Array.Resize(ref approvers, userContext.Levels[Int32.Parse(approvalControlLevel)].Approvers.Length + 1);
                    approvers[userContext.Levels[Int32.Parse(approvalControlLevel)].Approvers.Length] = new ApproverInfo { Name = approverName, Type = GetApproverType(approverType) };
                }
            }
            userContext.Levels[Int32.Parse(approvalControlLevel)].Approvers = approvers;
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", string.Empty));
            DynamicObjectContextProvider.RegisterDynamicObjectContext(userContext, contextId.Replace("DynamicContextID_", string.Empty));
        }
        /// <summary>
        /// Removes the approver at approvalLevel from the level at approvalControlLevel by
        /// filtering on index; an index outside the list leaves it unchanged.
        /// </summary>
        public void RemoveApprovalInContext(string contextId, string approvalLevel, string approvalControlLevel)
        {
            ApprovalChain userContext = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
            ApproverInfo[] approvers = userContext.Levels[Int32.Parse(approvalControlLevel)].Approvers;
            approvers = approvers.Where((val, ind) => ind != Int32.Parse(approvalLevel)).ToArray();
            userContext.Levels[Int32.Parse(approvalControlLevel)].Approvers = approvers;
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", string.Empty));
            DynamicObjectContextProvider.RegisterDynamicObjectContext(userContext, contextId.Replace("DynamicContextID_", string.Empty));
        }

        /// <summary>
        /// Maps the type names produced by GetApprovalList back to ApproverType; any unrecognised
        /// name, null included, is treated as User.
        /// </summary>
        private ApproverType GetApproverType(string approverType)
        {

            switch (approverType)
            {
                case "User":
                    return ApproverType.User;
                case "Group":
                    return ApproverType.Group;

                case "Relation":
                    return ApproverType.Relation;

                default:
                    return ApproverType.User;
            }
        }
    }
}
