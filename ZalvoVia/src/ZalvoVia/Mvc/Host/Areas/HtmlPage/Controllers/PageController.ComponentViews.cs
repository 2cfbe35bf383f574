/*
 * Renders portal pages, forms and their individual components as MVC views, and serves paged
 * report grid data as JSON. PreviewPage picks one page from a folder and hands it to Index, while
 * DisplayForm wraps a form (and any chain of background forms) in component models and either
 * renders a background view or defers to DisplayComponent. DisplayComponent wraps a component in a
 * typed model through reflection and asks GetViewName for a view. GetViewName remembers its
 * answers in availableViews and falls back to FindRegisteredView, which fills the registeredView
 * lookup on first use by scanning loaded assemblies for IViewRegistration types. DisplayGridPage
 * builds or reuses a report view context and turns it into the JSON shape the client grid reads.
 */
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers {
    using System;
    using System.IO;
    using System.Web.Mvc;
    using System.Collections.Generic;
    using TorveNor.ServiceLayer.Utilities;
    using System.ComponentModel;
    using System.Linq;
    using TorveNor.ServiceLayer;
    using TorveNor.Utilities;
    using TorveNor.ServiceLayer.Services.Folder;
    using Decisions.Silverlight.UI.Controls;
    using Welnotec.Designers.Forms.Containers;
    using Decisions.Silverlight.UI.Forms;
    using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
    using ZalvoVia.Mvc.Host.Controllers;
    using ZalvoVia.Mvc.Host.Helpers;
    using ZalvoVia.Mvc.Host.Models;
    using ZalvoVia.Mvc.Host.Models.PropertyGrid;
    using ZalvoVia.Security;
    using TorveNor;
    using TorveNor.Design.ConfigurationStorage;
    using TorveNor.Design.Report;
    using TorveNor.ComponentData.Overrides;
    using TorveNor.Design.Report.Service;
    using TorveNor.Design.Report.Service.Comunication;
    using ChartSource = ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ChartSource;
    using TorveNor.Design.Report.SubcalcFields;
    using System.Reflection;
    using System.Web;

    /// <summary>
    /// Only supports the "Default" location for the "SilverContainerBase".
    /// </summary>
    /// <remarks>Display either Components OR Forms only.</remarks>
    public partial class PageController : DecisionsController {
        /// <summary>
        /// Previews the first page in a Folder.
        /// </summary>
        public ActionResult PreviewPage(string pageFolderId, string elementRegistrationId) {
            var context = ContextHolder.GetCurrentUserContext();

            FolderViewData folderViewData = null;
            // A blank folder id skips the lookup and leaves folderViewData null, so it ends in the
            // 404 below; lookup failures are rethrown as BusinessRuleException with the original
            // as inner exception.
            if (!String.IsNullOrWhiteSpace(pageFolderId)) {
                try {
                    folderViewData = SessionSpecificCache.GetFolderViewData(pageFolderId);
                } catch (Exception ex) {
                    throw new BusinessRuleException(ex.Message, ex);
                }
            }
            if (folderViewData == null)
                return HttpNotFound("Folder not found.");

            // Only 1 page, get that of the folder if any.
            SilverlightPortalPage page = null;

            List<SilverlightPortalPage> pages = null;
            string firstPage = string.Empty;

            // With no pages, firstPage stays an empty string and is still passed on to Index.
            if (folderViewData.Pages != null && folderViewData.Pages.Length > 0) {

                // Pages with no device type or marked "Any" suit every device; any other page must
                // match the current device type, compared without regard to case.
                pages = folderViewData.Pages.OfType<SilverlightPortalPage>().Where(p => String.IsNullOrEmpty(p.DeviceType) || String.Equals(p.DeviceType, "Any", StringComparison.CurrentCultureIgnoreCase) || String.Equals(p.DeviceType, Utilities.CurrentDeviceType, StringComparison.CurrentCultureIgnoreCase)).ToList();
                // A page marked "Any" or matching the device wins over folder order, and only when
                // none exists does the lowest Order among the remaining (untyped) pages apply.
                // Example: A (Order 2, "Any") and B (Order 1, no type) gives A, not B.
                page = pages.FirstOrDefault(p => String.Equals(p.DeviceType, "Any", StringComparison.CurrentCultureIgnoreCase) || String.Equals(p.DeviceType, Utilities.CurrentDeviceType, StringComparison.CurrentCultureIgnoreCase)) ?? pages.OrderBy(p => p.Order).FirstOrDefault();
                if (page != null)
                    firstPage = page.ViewPageName;
            }

            return Index(pageFolderId, firstPage, false);
        }

        /// <summary>
        /// Walks containers depth-first, one level at a time, and returns true at the first leaf
        /// that has a view; containers themselves are never checked. For each child, page is the
        /// entry in orignal whose ElementId matches the child's ComponentName ignoring case, and a
        /// found leaf adds that page to filtered, which may be null when nothing matched.
        /// </summary>
        private bool HasViewForMobile(IFormComponent child, ViewPageData page = null, List <ViewPageData> filtered = null, ViewPageData[] orignal = null) {
            if (child is SilverContainerBase) {
                foreach (var childInfo in child.GetChildrenOneLevel<IFormComponent>()) {
                    if (HasViewForMobile(childInfo, orignal != null ? orignal.FirstOrDefault(item => String.Equals(item.ElementId, childInfo.ComponentName, StringComparison.CurrentCultureIgnoreCase)) : null, filtered, orignal)) {
                        return true;
                    }
                }
            } else {
                if (!String.IsNullOrEmpty(this.GetViewName(child, false))) {
                    filtered?.Add(page);
                    return true;
                }
            }
            return false;
        }

        public ActionResult DisplayForm(string formId, string flowTrackingId) {
            // The run surface is read from the user cache by flow tracking id and form id; its
            // FormObject holds the designed form.
            BaseFormRunSurface baseFormRunSurface = UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formId, "BaseFormRunSurface");
            SilverlightPageViewModel model = baseFormRunSurface.FormObject;

            Dictionary<string, object> formData = baseFormRunSurface.CurrentFormData;

            SilverlightComponentModel parentModel = new SilverlightComponentModel(null, null) {
                UserContext = ContextHolder.GetCurrentUserContext(),
                IsForm = true,
                FormId = formId,
                FormData = formData
            };

            if (!String.IsNullOrEmpty(model.FormBackgroundId)) {
                string backgroundId = model.FormBackgroundId;

                List<SilverlightComponentModel> componentModels = new List<SilverlightComponentModel>();

                // Each background form is loaded from configuration storage, deserialized,
                // wrapped, and its own FormBackgroundId followed, so componentModels runs from the
                // nearest background outward. Any exception ends the chain and keeps the
                // backgrounds loaded so far.
                while (!string.IsNullOrEmpty(backgroundId)) {
                    try {
                        var pageModel = new SilverlightPageViewModel();
                        var data = ServiceHolder.ConfigurationStorageService.GetConfigurationData(ContextHolder.GetCurrentUserContext(), backgroundId);
                        data.Deserialize(pageModel);

                        SilverlightComponentModel root = GetComponentModel(parentModel, pageModel.Root);

                        componentModels.Add(root);
                        backgroundId = pageModel.FormBackgroundId;
                    } catch (Exception) {
                        backgroundId = null;
                    }
                }

                // The form's own root is wrapped with the same parent model as its backgrounds, so
                // all share FormId and FormData.
                BackgroundFormModel backgroundModel = new BackgroundFormModel() {
                    ComponentModels = componentModels.ToArray(),
                    ParentModel = GetComponentModel(parentModel, model.Root)
                };

                return View("~/Areas/HtmlPage/Views/Page/_FormWithBackgroundView.cshtml", backgroundModel);
            } else {
                // This parent model sets no FormId, unlike the background branch; FormBackgroundId
                // here is null or empty.
                return DisplayComponent(component: model.Root, parentModel: new SilverlightComponentModel(null, null) {
                    UserContext = ContextHolder.GetCurrentUserContext(),
                    IsForm = true,
                    FormData = formData,
                    FormBackgroundId = model.FormBackgroundId
                });
            }
        }

        /// <summary>
        /// Closes TypedSilverlightComponentModel&lt;T&gt; over the root's runtime type and uses its
        /// (T, SilverlightComponentModel) constructor when one exists; otherwise the untyped base
        /// model is used.
        /// </summary>
        private static SilverlightComponentModel GetComponentModel(SilverlightComponentModel parentModel, SilverFormComponentBase root) {
            var type = typeof (TypedSilverlightComponentModel<>).MakeGenericType(new[] { root.GetType() });

            var c = type.GetConstructor(new[] { root.GetType(), typeof(SilverlightComponentModel) });
            SilverlightComponentModel componentModel;
            if (c != null) {
                componentModel = (SilverlightComponentModel) c.Invoke(new object[] {root, parentModel});
            } else {
                componentModel = new SilverlightComponentModel(root, parentModel);
            }
            return componentModel;
        }

        [ChildActionOnly]
        public ActionResult DisplayComponent(object component, SilverlightComponentModel parentModel, object layoutProperties = null, bool dontAppendMobileViewName = false, bool isDrillView = false) {
            // A null component yields a null result, so nothing is rendered. A
            // SilverContainerChildInfo is unwrapped and rendered with only its child and parent
            // model, so the remaining arguments fall back to their defaults.
            if (component == null)
                return null;
            else if (component is SilverContainerChildInfo) {
                // We are currently not displaying the layout properties, but we could.
                return DisplayComponent(((SilverContainerChildInfo)component).Child, parentModel);
            }

            // A default parent carries nothing but the current user context.
            if (parentModel == null) {
                parentModel = new SilverlightComponentModel(null, null) {
                    UserContext = ContextHolder.GetCurrentUserContext()
                };
            }

            // Public properties of the layout object are copied into a case-insensitive dictionary
            // under "LayoutProperties", so new { Width = 100 } gives "Width" mapped to 100,
            // readable also as "width".
            if (layoutProperties != null) {
                var props = TypeDescriptor.GetProperties(layoutProperties);

                if (props.Count > 0) {
                    var data = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    foreach (PropertyDescriptor prop in props) {
                        object obj = prop.GetValue(layoutProperties);
                        data.Add(prop.Name, obj);
                    }

                    this.ViewData.Add("LayoutProperties", data);
                }
            }

            ViewBag.IsMobileRequest = IsMobileRequest;

            // Same reflection pattern as GetComponentModel: a typed model when the matching
            // constructor exists, else the base model.
            var t = typeof(TypedSilverlightComponentModel<>).MakeGenericType(new[] { component.GetType() });
            SilverlightComponentModel converter = null;

            var c = t.GetConstructor(new[] { component.GetType(), typeof(SilverlightComponentModel) });
            if (c != null)
                converter = (SilverlightComponentModel)c.Invoke(new object[] { component, parentModel });
            else
                converter = new SilverlightComponentModel(component, parentModel);

            // Containers always look up their non-mobile view; their children choose mobile views
            // on their own.
            if (component is SilverContainerBase) {
                dontAppendMobileViewName = true;
            }

            // The second GetViewName call returns the value the first one cached.
            if (!string.IsNullOrEmpty(GetViewName(component, dontAppendMobileViewName))) {
                ViewBag.IsDrillView = isDrillView;
                string viewName = GetViewName(component, dontAppendMobileViewName);


                // Fills in the user context only when the model did not get one from its parent.
                if (converter.UserContext == null)
                    converter.UserContext = ContextHolder.GetCurrentUserContext();
                return View(viewName, converter);
            }
            else if (IsMobileRequest) {
                // if "Mobile" view can't be found in a mobile environment, don't try to render anything!
                return null;
            } else
                return View("~/Areas/HtmlPage/Views/Page/UnknownItemView.cshtml", converter);
        }
        /// <summary>
        /// The cache key is the full type name, plus ".mobile" on mobile requests, plus "|" and
        /// MVCViewName for form components; for example, a mobile request for a form component with
        /// MVCViewName "ButtonView" gives "&lt;type&gt;.mobile|ButtonView".
        /// </summary>
        public string GetViewName(object model, bool dontAppendMobileViewName = false) {
            string viewType = model.GetType().FullName;
            if (IsMobileRequest)
                viewType += ".mobile";
            if (model is SilverFormComponentBase)
                viewType += "|" + ((SilverFormComponentBase)model).MVCViewName;

            if (availableViews.ContainsKey(viewType))
                return availableViews[viewType];
            
            // Storing null before searching makes a miss permanent, so later calls return null
            // without touching the disk again.
            availableViews[viewType] = null;

            // custom behaviors set from the designer should override mobile naming.
            string viewName = model is SilverFormComponentBase ? ((SilverFormComponentBase)model).MVCViewName : $"{model.GetType().Name}View";
            if (IsMobileRequest && !dontAppendMobileViewName) {
                viewName += ".Mobile";
            }

            // A local view is returned as a bare name, while a registered one below is returned as
            // a full virtual path under the area it was registered for.
            string path = Server.MapPath($"~/Areas/HtmlPage/Views/Page/{viewName}.cshtml");
            if (System.IO.File.Exists(path)) {
                availableViews[viewType] = viewName;
                return viewName;
            }

            var customViewPath = this.FindRegisteredView(model.GetType().FullName);
            if (!string.IsNullOrEmpty(customViewPath)) {
                var viewPath = $"~/Areas/{customViewPath}/{viewName}.cshtml";
                availableViews[viewType] = viewPath;
                return viewPath;
            }

            // Reaching here returns the null stored above.
            return availableViews[viewType];
        }

        /// <summary>
        /// Answers are cached per type name; the registry is loaded only while completely empty,
        /// and unknown types are stored as null so repeat misses stay cheap.
        /// </summary>
        public string FindRegisteredView(string viewType) {
            if (registeredView.ContainsKey(viewType))
                return registeredView[viewType];

            if (!registeredView.Any())
                LoadRegisteredViews();

            if (!registeredView.ContainsKey(viewType))
                registeredView.Add(viewType, null);

            return registeredView[viewType];
        }

        /// <summary>
        /// Adding the empty-string key keeps the registry non-empty after the first load even when
        /// no registration is found, so FindRegisteredView never rescans.
        /// </summary>
        internal static void LoadRegisteredViews() {
            // custom view registration, so we don't have to check every assembly.
            if (!registeredView.ContainsKey(string.Empty))
                registeredView[string.Empty] = null;

            // Assemblies whose full name starts with "System", in any case, are skipped.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList().Where(t => !t.FullName.StartsWith("System", StringComparison.OrdinalIgnoreCase));

            var types = new List<Type>();
            foreach (var assembly in assemblies) {
                try {
                    // GetTypes can throw, for example on dynamic assemblies, and then the whole
                    // assembly is skipped.
                    var interfaceTypes = assembly.GetTypes().Where(t => typeof(IViewRegistration).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract);
                    types.AddRange(interfaceTypes);
                } catch (Exception) { /* will occur on dynamic assembly */ }
            }

            foreach (var type in types) {
                // Activator.CreateInstance needs a public parameterless constructor; a failure
                // here is not caught.
                var registration = Activator.CreateInstance(type);
                var viewReg = registration as IViewRegistration;
                if (viewReg != null) {
                    var views = viewReg.GetViewsAreaRegistration();
                    foreach (KeyValuePair<Type, string> kv in views) {
                        // Entries are keyed by full type name to match GetViewName's lookup; null
                        // keys are ignored and a later registration for the same type overwrites
                        // an earlier one.
                        if (kv.Key != null)
                            registeredView[kv.Key.FullName] = kv.Value;
                    }
                }
            }
        }

        
        /// <summary>
        /// When the code contains "#" and the text after its first character parses as hex, two
        /// characters after the first are removed, so "#FF336699" becomes "#336699". Anything else,
        /// including null, is returned unchanged.
        /// </summary>
        private string getSixDigitHexColorCode(string colorCode) {
            
            if (!String.IsNullOrEmpty(colorCode) && colorCode.Contains("#")) {
                int value;
                bool isHexadecimal = int.TryParse(colorCode.Remove(0,1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value);
                if (isHexadecimal) {
                    return colorCode.Remove(1, 2);
                }
            }
            return colorCode;
        }

        public JsonResult DisplayGridPage(string reportId, string folderId, string reportContextId, int numberOfRowsPerPage = 500, int page = 1, string instanceId = "", string sidx = "", string sord = "", string searchString = "", string filterByData = "", string groupBy = "") {

            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            var reportViewService = ServiceHolder.ReportViewService;
            int pageNumber = 1;
            int numberOfRows = 0;


            if (Request.QueryString.AllKeys.Contains("page") && !Int32.TryParse(this.Request.QueryString.Get("page"), out pageNumber)) {
                pageNumber = 1;
            }
            if (Request.QueryString.AllKeys.Contains("rows") && !Int32.TryParse(this.Request.QueryString.Get("rows"), out numberOfRows)) {
                numberOfRows = 0;
            }

            if (pageNumber < page) {
                pageNumber = page;
            }
            pageNumber = page;

            // The report configuration carries sort column, grouping and filter; rows per page and
            // search text are set on it afterwards.
            var reportConfiguration = updateReportConfiguration(reportId, reportContextId, folderId, sidx, groupBy, filteringOptions: filterByData);
            reportConfiguration.RowsPerPage = numberOfRowsPerPage;
            reportConfiguration.TextFilter = searchString;

            List<string> groupByColumns = new List<string>();
            if (!string.IsNullOrEmpty(groupBy)) {
                var groupingList = groupBy.Split(',');
                foreach(string item in groupingList) {
                    groupByColumns.Add(item);
                }
            }

            // Prebuilt control data is keyed by reportId followed by folderId and is used once,
            // then removed, so the next request builds the report view again.
            ControlDataModel controlData = ControlDataCache.GetControlData(reportId + folderId);
            ReportViewContext reportViewData = null;
            ReportContextInfo reportContextInfo = null;

            if (controlData != null) {
                reportContextInfo = (ReportContextInfo) controlData.Model;
                reportViewData = reportContextInfo.ReportViewContext;

                ControlDataCache.Remove(reportId + folderId);
            } else {
                // Without a context id a new report view is built, otherwise the existing context
                // is updated; the service takes a zero-based page index, so page 3 becomes 2 and
                // page 0 or less becomes 0.
                if (string.IsNullOrWhiteSpace(reportContextId)) {
                    reportViewData = reportViewService.BuildReportViewInfo(context, reportId, folderId, null, null, reportConfiguration, Math.Max(0, pageNumber - 1), ReportTextOutputType.Summary);
                } else {

                    reportViewData = reportViewService.UpdateReportViewInfo(context, reportContextId, reportConfiguration, Math.Max(0, pageNumber - 1), ReportTextOutputType.Summary);
                }

            }

            // The viewer cache is refreshed only for views built here, not for ones taken from the
            // control data cache.
            if (reportContextInfo == null) {
                UpdateReportViewerCache(folderId, reportContextId, reportViewData);
            }
            // Missing subtotals become an empty list so aggregation always has a list to work on.
            var aggregationData = new AggregationData(reportViewData.ReportAggregationData, new List<SubCalcFieldDefinition>(reportViewData.SubTotals ?? new SubCalcFieldDefinition[0]));


            List<Dictionary<string, object>> rows;
            List<ReportViewerCellColoring> reportData, cachedCellInformation;

            // GetComputedRows fills the grid rows plus the cell coloring lists returned alongside
            // them.
            GetComputedRows(reportViewData, instanceId, out rows, out reportData, out cachedCellInformation);

            var totalNumOfPages = reportViewData.PageCount;

            // The page index is turned back to one-based, so PageIndex 2 is sent as page 3; total
            // and totalPagesCount both carry PageCount.
            object returnData;
            // keep this up to date with the client-side code.
            returnData = new {
                total = reportViewData.PageCount,
                page = (reportViewData.PageIndex + 1),
                records = reportViewData.ReportViewResult.RowCount,
                rows = rows.ToArray(),
                totalPagesCount = totalNumOfPages,
                reportData = reportData,
                cachedCellInformation = cachedCellInformation,
                id = reportViewData.ContextId,
                aggregation = aggregationData.GroupAggregation,
                series = aggregationData.Series,
                totalaggregation = aggregationData.TotalAggregation
            };


            // AllowGet lets the grid fetch this JSON with plain GET requests.
            return new DecisionsJsonResult {
                Data = returnData,
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };
        }
        
        /// <summary>
        /// The key joins report id, folder id and mode, so "r1", "f9" and drill give
        /// "DynamicContextID_r1_f9_Drill"; a registered object of another type yields null.
        /// </summary>
        private ReportViewContext GetStoredReportContext(string reportId, string folderId, bool isDrill)
        {
            return DynamicObjectContextProvider.GetRegisteredObject($"DynamicContextID_{reportId}_{folderId}_{(isDrill ? "Drill" : "Default")}") as ReportViewContext;
        }
    }
}
