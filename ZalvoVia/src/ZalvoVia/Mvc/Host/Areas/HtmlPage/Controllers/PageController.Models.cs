/*
 * Defines the data models and helpers for the HTML page area: input shapes for print/export and
 * email, a JSON result that serializes with Newtonsoft, a string comparer that ranks a fixed set
 * of event type names first, and a controller extension that turns invalid model state into a 400
 * partial view. PrintExportModel carries its values as strings. PrintExportSettings holds typed
 * values fixed by its constructor, apart from RuntimeData, which callers can set later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Controllers;
using TorveNor.Design.Page;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using Newtonsoft.Json.Converters;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
    }

    #region model
    public class DropDownData
    {
        public string DropDownDataText { get; set; }
        public string DropDownDataValue { get; set; }
    }

    public class Approver
    {
        public string ApproverType { get; set; }
        public string ApproverName { get; set; }
    }

    public class DecisionsJsonResult : JsonResult
    {
        public DecisionsJsonResult() {
            MaxJsonLength = 1024000;
            RecursionLimit = 100;
        }
        public const string JsonRequest_GetNotAllowed = "This request has been blocked because sensitive information could be disclosed to third party web sites when this is used in a GET request. To allow GET requests, set JsonRequestBehavior to AllowGet.";

        /// <summary>
        /// Checks GET before touching the response, so a blocked request writes no headers or body.
        /// Content type falls back to application/json when ContentType is null or empty. Data is
        /// written with JsonConvert and an IsoDateTimeConverter, so DateTime values go out as ISO
        /// 8601 strings.
        /// </summary>
        public override void ExecuteResult(ControllerContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            // The method match ignores case, so "get" is blocked as well. DenyGet is the
            // JsonResult default, so a caller must set AllowGet for GET actions.
            if (this.JsonRequestBehavior == JsonRequestBehavior.DenyGet && string.Equals(context.HttpContext.Request.HttpMethod, "GET", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException(JsonRequest_GetNotAllowed);
            HttpResponseBase response = context.HttpContext.Response;
            if (!string.IsNullOrEmpty(this.ContentType))
                response.ContentType = this.ContentType;
            else
                response.ContentType = "application/json";
            if (this.ContentEncoding != null)
                response.ContentEncoding = this.ContentEncoding;
            // A null Data still sends the content type and encoding but leaves the body empty.
            if (this.Data != null)
                response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(this.Data, new IsoDateTimeConverter()));
        }

    }

    public class PrintExportModel
    {
        public string InstanceId { get; set; }
        public string FolderId { get; set; }
        public string PageOrReportContextId { get; set; }
        public string SelectedView { get; set; }
        public string PrintExporterType { get; set; }
        public bool IsPage { get; set; }
        public string TemplateId { get; set; }
        public string PageSize { get; set; }
        public string PageOrientation { get; set; }
        public string Data { get; set; }
    }

    /// <summary>
    /// Every property except RuntimeData has a private setter, so those values are fixed once
    /// constructed.
    /// </summary>
    public sealed class PrintExportSettings
    {
        public string FolderId { get; private set; }
        public string PageOrReportContextId { get; private set; }
        public bool IsPage { get; private set; }
        public Dictionary<string, TorveNor.ServiceLayer.Services.ContextData.DataPair[]> RuntimeData { get; set; }
        public PrintContextType ExportType { get; private set; }
        public string SelectedView { get; private set; }
        public string PrintTemplateId { get; private set; }
        public PDFPageSize? PageSize { get; private set; }
        public PDFPageOrientation? PageOrientation { get; private set; }

        /// <summary>
        /// Leaving pageSize or pageOrientation as null means no size or orientation was given.
        /// </summary>
        public PrintExportSettings(string folderId, bool isPage, string pageOrReportContextId, PrintContextType exportType, string selectedView, string templateId, PDFPageSize? pageSize = null, PDFPageOrientation? pageOrientation = null)
        {
            FolderId = folderId;
            IsPage = isPage;
            PageOrReportContextId = pageOrReportContextId;
            ExportType = exportType;
            SelectedView = selectedView;
            PrintTemplateId = templateId;
            PageSize = pageSize;
            PageOrientation = pageOrientation;
        }
    }
    #endregion
}



public class SystemInformationLoadedAssembliesViewModel
{
    public string Name { get; set; }
    public string Version { get; set; }
    public string Culture { get; set; }
    public string PublicKeyToken { get; set; }
    public string PreviewText { get; set; }
}

public class CaseInsensitiveComparer : IComparer<string>
{
    /// <summary>
    /// Listed event names sort before any other string and keep the list's order among themselves.
    /// For example, Compare("StartEvent", "RuleBinding") gives 3.CompareTo(0), which is positive,
    /// so RuleBinding comes first. Two unlisted strings fall through to String.Compare. The list is
    /// rebuilt on every call.
    /// </summary>
    public int Compare(string a, string b)
    {
        List<string> validEventTypes = new List<String>(new ElementType[] {
            ElementType.RuleBinding,
            ElementType.GlobalConstant,
            ElementType.TimerEvent,
            ElementType.StartEvent,
            ElementType.CaseEvent,
            ElementType.StepEvent,
            ElementType.TimeoutEvent}.Select(et => et.ToString()));

                // Contains matches the enum names exactly, so "startevent" counts as unlisted. A
                // null string is also unlisted, and String.Compare sorts null first.
                bool aIsValidEvent = validEventTypes.Contains(a);
        bool bIsValidEvent = validEventTypes.Contains(b);

        if (aIsValidEvent && !bIsValidEvent)
            return -1;
        else if (!aIsValidEvent && bIsValidEvent)
            return 1;
        else if (aIsValidEvent && bIsValidEvent)
            return validEventTypes.IndexOf(a).CompareTo(validEventTypes.IndexOf(b));
        else
            return String.Compare(a, b);
    }
}


public class SendEmailModel
{
    /// <summary>
    /// The pattern needs a local part, then @, one or more labels each followed by a dot, and a
    /// final label of two to four characters, so "x@host" fails. The RegularExpression attribute
    /// passes null or empty values, which leaves those to Required.
    /// </summary>
    [RegularExpression("^[\\w-\\.]+@([\\w-]+\\.)+[\\w-]{2,4}$", ErrorMessage = "'To' is not in the correct email format")]
    [Required(ErrorMessage = "'To' not specified.")]
    public string To { get; set; }

    [Required(ErrorMessage = "'Subject' not specified.")]
    public string Subject { get; set; }
    public string Message { get; set; }
    public byte[] Attachment { get; set; }

    public string AttachedFileName { get; set; }
    public long AttchedFileSize { get; set; }
    public string InstanceId { get; set; }
    public string ExportedFolderId { get; set; }
}

/// <summary>
/// Provides helper routines for controllers run inside the MVC host's execution environment.
/// </summary>
public static class ControllerExtentions
{
    /// <summary>
    /// If the Controller's ModelState is invalid (has errors) this function provides the PartialViewResult to send back to the browser (client) as an error in HTTP.
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="title"></param>
    /// <returns></returns>
    public static ActionResult GetAjaxModelValidationResult(this ControllerBase controller, string title = null)
    {
        // Returns null when the model state is valid, so callers test for null and go on with
        // their normal result.
        if (!controller.ViewData.ModelState.IsValid)
        {
            var response = controller.ControllerContext.HttpContext.Response;
            // Stops IIS from replacing the 400 response body with its own error page, so the
            // client receives the rendered error partial.
            response.TrySkipIisCustomErrors = true;

            response.StatusCode = 400;
            response.StatusDescription = "Model Error";

            // The model becomes the ModelStateDictionary itself, so _AjaxModelErrors reads its
            // errors from Model.
            controller.ViewData.Model = controller.ViewData.ModelState;
            // Add throws if ViewData already holds a "Title" entry. A null title is still stored
            // under that key.
            controller.ViewData.Add("Title", title);

            return new PartialViewResult
            {
                ViewName = "_AjaxModelErrors",
                ViewData = controller.ViewData,
                TempData = controller.TempData,
            };
        }
        return null;
    }
}
