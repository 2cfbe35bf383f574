/*
 * Adds page actions to the page controller. They flatten an entity collection into JSON grid rows,
 * render or log errors, and return Razor views for report pickers, folder tabs, empty content and
 * action bars. The grid action reads every property that DataUtilities reports for the given type
 * from each item and turns each value into a string. It then attaches a serialized actions object
 * to each row. The error actions write to Log under a fixed or caller-given name before they
 * respond, and the common error page unwraps the exception to choose its message.
 */
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using TorveNor.Utilities.Data;
using Newtonsoft.Json;
using Welnotec.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Portal;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {

        /// <summary>
        /// Builds one dictionary per non-null item, keyed by property name, plus an "_actions"
        /// entry. Only these rows are serialized into the result. The column descriptors collected
        /// in result and the width total in iActionCount do not reach the response.
        /// </summary>
        public object DataGridRelaod(dynamic dynamicDataGridData, DecisionsType decisionsTypeObj, string entityIdField)
        {
            List<GridColumn> gridColumns = new List<GridColumn>();
 
            List<object> result = new List<object>();
            List<string> header = new List<string>();
            header.Add("FirstColumn");
            result.Add(new { field = "FirstColumn", hasIndex = false, type = "text", hidden = false, canSort = false, justifyColumnContent = true });
            header.Add("SecondColumn");
            result.Add(new { field = "SecondColumn", hasIndex = false, type = "text", hidden = false, canSort = false, justifyColumnContent = true });


            // A null collection gives an empty JSON array. A value that cannot be converted to
            // IEnumerable fails at runtime when it is cast.
            IEnumerable dataGridDataCollection = (IEnumerable)dynamicDataGridData;
            // This property list sets the keys of every row, so all rows share the same set of
            // columns whatever the item's runtime type.
            DataDescription[] structure = DataUtilities.GetDataDescriptionsForType(decisionsTypeObj, DataDescriptionType.Properties);
            List<Dictionary<string, object>> resultList = new List<Dictionary<string, object>>();
            int iActionCount = 0;

            if (dataGridDataCollection != null)
            {
                foreach (object item in dataGridDataCollection)
                {
                    // Null items are skipped, so the number of rows can be smaller than the number
                    // of elements in the collection.
                    if (item != null)
                    {
                        Dictionary<string, object> resultBuild = new Dictionary<string, object>();
                        string key = string.Empty;
                        int i = 0;
                        Dictionary<string, object> dicData = new Dictionary<string, object>();
                        foreach (DataDescription d in structure)
                        {
                            DataPair dataPair = new DataPair();
                            dataPair.Name = d.Name;
                            dataPair.OutputValue = DataUtilities.GetValue(item, d.Name, false, false);

                            i++;

                            // dicData keeps the first value for a repeated property name, while
                            // the indexer on resultBuild below keeps the last one.
                            if (!dicData.ContainsKey(dataPair.Name))
                            {
                                dicData.Add(dataPair.Name, dataPair.OutputValue);
                            }

                            // Dates are formatted without zero padding: a day and month of 5 and 3
                            // come out as "5/3/" followed by the year. Null becomes an empty
                            // string, and any other value goes through Convert.ToString.
                            if (dataPair.OutputValue != null && dataPair.OutputValue is DateTime)
                            {
                                resultBuild[dataPair.Name] = Convert.ToDateTime(dataPair.OutputValue).ToString("d/M/yyyy");
                            }
                            else
                            {
                                resultBuild[dataPair.Name] = dataPair.OutputValue == null
                                                                         ? string.Empty
                                                                         : Convert.ToString(dataPair.OutputValue);
                            }
                        }

                        var actions = new Dictionary<string, string>();

                        if (item != null)
                        {
                            // The id is read from the property named by entityIdField, and
                            // ToString is called on it. A null value at that property throws here
                            // instead of giving an empty id.
                            if (!string.IsNullOrEmpty(entityIdField))
                            {
                                actions.Add("EntityID", DataUtilities.GetValue(item, entityIdField, false, true).ToString());
                            }

                            // Native types report their full name and defined types their short
                            // name. A type of neither kind leaves EntityTypeName out of the
                            // actions.
                            if (decisionsTypeObj is DecisionsNativeType)
                            {
                                actions.Add("EntityTypeName", ((DecisionsNativeType)decisionsTypeObj).FullName);
                            }

                            if (decisionsTypeObj is DecisionsDefinedType)
                            {
                                actions.Add("EntityTypeName", ((DecisionsDefinedType)decisionsTypeObj).Name);
                            }
                        }

                        // The actions are stored as a JSON string, so the client receives a string
                        // inside the row that must be parsed a second time.
                        String actionsString = JsonConvert.SerializeObject(actions);

                        resultBuild["_actions"] = actionsString;

                        resultList.Add(resultBuild);
                    }
                }
            }

            // For each configured column, a descriptor is appended to result and its title to
            // header. Booleans become checkboxes, enums become selects, and every other type
            // becomes a plain column.
            for (int r = 0; r < gridColumns.Count; r++)
            {
                header.Add(gridColumns[r].Title);

                string type = string.Empty;
                string key = string.Empty;

                Type typePointer = null;


                // Takes the part of the assembly-qualified type name before the first comma and
                // compares it with "System.Boolean". A comma at index 0 or 1 fails the check and
                // falls through to the type lookup.
                if (gridColumns[r].FullTypeName.IndexOf(',') > 1 && gridColumns[r].FullTypeName.Substring(0, gridColumns[r].FullTypeName.IndexOf(',')) == typeof(bool).ToString())
                {
                    type = "checkbox";

                    Dictionary<string, string> items = new Dictionary<string, string>();
                    items.Add("value", "True:False");
                    result.Add(new { field = gridColumns[r].FieldName, type, items = items, hasIndex = true, hidden = !gridColumns[r].IsVisible, width = gridColumns[r].Width, canSort = gridColumns[r].CanSort, justifyColumnContent = "left", isFreezed = false });

                }
                else
                {
                    typePointer = TypeUtilities.FindTypeByFullName(gridColumns[r].FullTypeName, true);

                    List<string> listSelectorOption = new List<string>();

                    List<object> listSelectorOptionForExtensionSelect = new List<object>();

                    // Enum types are recognised by their direct base type being System.Enum.
                    if (typePointer.BaseType != null && typePointer.BaseType.FullName == typeof(Enum).ToString())
                    {
                        type = "select";
                        listSelectorOption.AddRange(Enum.GetNames(typePointer));
                        string dropDownArray = string.Empty;

                        foreach (var element in listSelectorOption)
                        {
                            key = element;
                            if (string.IsNullOrEmpty(dropDownArray))
                            {
                                // Convert.ToString on a parsed enum value returns its name, so
                                // each pair holds the name on both sides. For members A and B the
                                // string becomes "A:A;B:B".
                                dropDownArray = Convert.ToString(Enum.Parse(typePointer, key, true)) + ":" + key;
                            }
                            else
                            {
                                dropDownArray = dropDownArray + ";" + Convert.ToString(Enum.Parse(typePointer, key, true)) + ":" + key;
                            }
                        }

                        Dictionary<string, string> items = new Dictionary<string, string>();
                        items.Add("value", dropDownArray);

                        result.Add(new { field = gridColumns[r].FieldName, type, items = items, hasIndex = true, hidden = !gridColumns[r].IsVisible, width = gridColumns[r].Width, canSort = gridColumns[r].CanSort, justifyColumnContent = "left", isFreezed = false });
                    }
                    else
                    {
                       
                        result.Add(new { field = gridColumns[r].FieldName, hasIndex = true, hidden = !gridColumns[r].IsVisible, width = gridColumns[r].Width, canSort = gridColumns[r].CanSort, justifyColumnContent = "left", isFreezed = false });

                    }

                }
            }



            // These three columns always close the descriptor list: two hidden ones for the
            // actions and preview data, and one visible empty last column.
            header.Add("_actions");
            header.Add("_preview");
            header.Add("_lastColumn");
 
            result.Add(new { field = "_actions", hidden = true });
            result.Add(new { field = "_preview", hidden = true });
            result.Add(new { field = "_lastColumn", header = "", hasIndex = false, hidden = false, canSort = false, justifyColumnContent = false, isFreezed = false, isEditable = false });

            // Adds up the widths of the visible descriptors. The first two columns and the last
            // column have no width member, so reading it throws and the empty catch skips them.
            foreach (dynamic elementIn in result)
            {
                if (elementIn.hidden == false)
                {
                    try
                    {
                        int columnIndex = iActionCount;
                        iActionCount = columnIndex + Convert.ToInt32(elementIn.width);

                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            // AllowGet lets the grid fetch rows with a plain GET request.
            return Json(resultList.ToArray(), JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Open to anonymous users so that failures before sign-in can still show a page. A null
        /// exception returns null, so no view is rendered.
        /// </summary>
        [AllowAnonymous]
        public ActionResult CommonErrorPage(Exception exception)
        {

            if (exception == null) return null;

            var logName = "Portal Load_Error";


            // The exception is logged in full before it is unwrapped, so the log keeps the outer
            // wrapper as well.
            var log = new Log(logName);
            log.LogException(null, exception);

            ErrorModel model = new ErrorModel();

            // An HttpUnhandledException is unwrapped one level only. Any other exception is
            // replaced by its innermost base exception.
            if (exception is HttpUnhandledException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            else
            {
                exception = exception.GetBaseException();
            }

            if (exception != null)
            {
                // Timeouts, including subclasses of TimeoutException, get a fixed message and show
                // only the encoded exception message. All other exceptions show the upper-cased
                // message and the encoded stack trace.
                if (typeof(TimeoutException).IsAssignableFrom(exception.GetType()))
                {
                    model.ErrorMessage =
                        "Sorry, connection timeout error occured. Please contact your system administrator.";
                    model.ErrorStackTrace = Server.HtmlEncode(exception.Message);
                }
                else
                {
                    model.ErrorMessage = exception.Message.ToUpperInvariant();
                    model.ErrorStackTrace = Server.HtmlEncode(exception.StackTrace);
                }

            }
            else
            {
                model.ErrorMessage = "An unexpected error has occured. Please review logs for more details";
            }

            if (model.ErrorMessage != "UNABLE TO CONNECT TO SERVICE HOST MANAGER")
            {
                model.IsServiceAvailable = true;
                PortalSettings portalSettings = null;
                try
                {
                    portalSettings = ServiceHolder.PortalSettingsService.GetPortalSettings();
                    if (portalSettings != null)
                    {
                        // The slogan text from the portal settings fills the company name shown on
                        // the page.
                        model.CompanyName = portalSettings.SloganText;
                    }
                }
                catch (Exception)
                {
                    model.CompanyName = "";
                    //Not handling exception here so, error page is displayed.
                }
            }


            // The error view is still rendered, but with status 500 so that callers can tell the
            // request failed.
            Response.StatusCode = 500;
            return View("CommonErrorPage", model);

        }

        /// <summary>
        /// Sends support data through the service client and returns a confirmation string. On
        /// failure it throws a new Exception that carries only the message, so the original type
        /// and stack trace are lost.
        /// </summary>
        public string SendSupport()
        {
            SupportServiceClient supportServiceClient = new SupportServiceClient();
            try
            {
                supportServiceClient.SendSupportData();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
            return "Your Support Request Has Been Sent";
        }


        /// <summary>
        /// Logs the full exception under "Ajax Error" and marks the response as 500 for the AJAX
        /// caller.
        /// </summary>
        public ActionResult AjaxErrorHandling(Exception exception)
        {
            var log = new Log("Ajax Error");
            log.LogException(null, exception);
            Response.StatusCode = 500;
            // The details stay in the log; the response body carries only a general message.
            return Content("An unexpected error has occured. Please review logs for more details");
        }

        /// <summary>
        /// Logs a script error message sent as text under the same log name as AJAX errors, and
        /// returns an empty response.
        /// </summary>
        public void ScriptErrorHandling(String exception)
        {
            var log = new Log("Ajax Error");
            log.LogError(null, exception);
        }

        /// <summary>
        /// Static, so it can be called without a controller instance. ErrorType becomes the log
        /// name.
        /// </summary>
        public static void logErrors(Exception exception, String ErrorType)
        {
            var log = new Log(ErrorType);
            log.LogError(null, exception);
        }

        /// <summary>
        /// Loads the reports for the tree through GetReportForTree and copies the request values
        /// into ViewBag for the view. outPutOption defaults to "Text".
        /// </summary>
        public ActionResult MobileReportPicker(string instanceId, string defaultReportId, string defaultFolderId, string currentFolderId, string componentId, string displayViewType, string selectedPickerReportSource, string outPutOption = "Text")
        {
            var reports = GetReportForTree(defaultReportId, defaultFolderId, currentFolderId, selectedPickerReportSource, false);

            ViewBag.DefaultReportID = defaultReportId;
            ViewBag.InstanceID = instanceId;
            ViewBag.FolderID = currentFolderId;
            ViewBag.DisplayViewType = displayViewType;
            ViewBag.OutPutOption = outPutOption;
            ViewBag.ComponentID = componentId;
            
            return View(reports.ToArray());
        }

        public PartialViewResult ShowAssemblies() {
            return PartialView("~/Areas/HtmlPage/Views/Page/_SystemInformationAppAssembliesView.cshtml");
        }

        public ActionResult TabbedFolders(string folderId, string pageName = null)
        {
            var folder = SessionSpecificCache.GetFolderViewData(folderId);
            // A blank page name, or one that matches no page of the cached folder, falls back to
            // the folder's default page. For example, asking for a page name the folder lacks
            // shows DefaultPageName.
            ViewPageData viewPage = String.IsNullOrWhiteSpace(pageName) ? null : folder.Pages.FirstOrDefault(x => x.ViewPageName == pageName);
            var pageToShowName = viewPage != null ? viewPage.ViewPageName : folder.DefaultPageName;
            
            var model = new TabbedFolderModel(folder, folderId, pageToShowName);
            
            return PartialView(model);
        }

        public void InvalidateDataType(string dataTypeName)
        {
            // The type name arrives HTML-encoded and is decoded first, so "&amp;" becomes "&"
            // before the cache entry is looked up.
            dataTypeName = HttpUtility.HtmlDecode(dataTypeName);
            DecisionsTypeHelper.InvalidateDataType(dataTypeName);
        }

        public ActionResult ShowEmptyContent()
        {
            return View("~/Areas/HtmlPage/Views/Page/EmptyContent.cshtml");
        }

        public ActionResult RenderActionsBar(BaseActionBarActionsModel actionBarActionsModel)
        {
            // Wraps the posted action definitions in a bar model for the shared actions bar view.
            ActionsBarModel model = new ActionsBarModel(actionBarActionsModel);
            return View("~/Areas/HtmlPage/Views/Page/BaseActionsBarView.cshtml", model);
        }
    }
}
