/*
 * Serves the HTML page area's folder actions: a sorted service catalog list, redirects to folder
 * paths, and a designer folder view with filtering, sorting and paging. A folder's designer items
 * come from the configuration storage service and are kept in ControlDataCache under
 * Designer_Folder_Prefix plus the folder id. RenderDesignerFolderView fills that entry,
 * DoDesignerFiltering reads it back and refills it on a miss, and ClearDesignerItemCache removes
 * it. DesignerFilter is the shared core for the folder views: it counts element types, splits
 * items into an item list and a group list, and sorts both. Image actions turn bytes from
 * ImagesCache into an ImageResult.
 */
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using System;
using ZalvoVia.Security;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceCatalog;
using TorveNor.ServiceLayer.Utilities;
using System.Drawing;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using System.Collections;
using ZalvoVia.Mvc.Host.Controllers;
using TorveNor.ServiceLayer.Services.Accounts;
using System.Collections.Generic;
using ZalvoVia.Mvc.Host.Helpers;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// Gets the folder's catalog items in the current user's context and sorts them by
        /// CatalogItemOrder. The component id, style and folder id reach the partial view through
        /// ViewData.
        /// </summary>
        public ActionResult DisplayServiceCatalog(string folderId, string componentId, string styleToDisplay)
        {
            ServiceCatalogServiceClient client = new ServiceCatalogServiceClient();
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            ServiceCatalogItem[] serviceItems = client.GetServiceCatalogItemsByFolderId(context, folderId);

            // Sorting List
            var sortedSeviceItems = serviceItems.OrderBy(catalogItem => catalogItem.CatalogItemOrder);
            // OrderBy is a stable sort, so items with the same CatalogItemOrder keep the order the
            // service returned them in.
            serviceItems = sortedSeviceItems.ToArray();

            ViewData["componentId"] = componentId;
            ViewData["styleToDisplay"] = styleToDisplay;
            ViewData["folderId"] = folderId;
            return PartialView("~/Areas/HtmlPage/Views/Page/_PartialServiceCatalogView.cshtml", serviceItems);
        }

        /// <summary>
        /// Redirects to the app-relative path built from the folder's FullPath; for example,
        /// FullPath "Sales/Reports" gives "~/Path/Sales/Reports".
        /// </summary>
        public ActionResult NavigateToFolder(string folderID)
        {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var srv = ServiceHolder.FolderService;
            var folder = srv.GetByID(userContext, folderID);
            return Redirect("~/Path/" + folder.FullPath);
        }

        [HttpGet]
        public ActionResult NavigateToFolderURL(string folderID)
        {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var srv = ServiceHolder.FolderService;
            var folder = srv.GetByID(userContext, folderID);
            // A RedirectResult is built only to read its Url, so the client gets the path as plain
            // text and no HTTP redirect is sent.
            return Content(Redirect("~/Path/" + folder.FullPath).Url);
        }

        /// <summary>
        /// First full load of a designer folder: fetches the items, caches them for the later
        /// filtering calls, and renders the viewer with no filters and a Name sort.
        /// </summary>
        public ActionResult RenderDesignerFolderView(string componentId, string folderId, string instanceId, bool hasDesignerActions = true)
        {

            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var srv = ServiceHolder.ConfigurationStorageService;
            DesignerFolderItem[] designerFolderItems = srv.GetDesignerItems(userContext, folderId);
            // Caching the raw array here lets DoDesignerFiltering for the same folder skip the
            // service call until ClearDesignerItemCache removes the entry.
            ControlDataCache.Store(Designer_Folder_Prefix + folderId, new ControlDataModel() { Model = designerFolderItems, FolderId = folderId });
            // The fetched array is passed in, so DesignerFilter does not fetch it again. With no
            // type, tag or search filters, each item goes to either groupSource or itemSource by
            // the thumbnail rule.
            var viewmodel =
                DesignerFilter(instanceId, folderId, "Name", designerFolderItems);

            // These labels are the same strings as the case labels in DesignerFilter's switch. A
            // sort value outside them leaves both lists in service order.
            string[] sortBy = new string[] { "Name", "Type", "Create Date", "Modify Date" };

            viewmodel.FolderId = folderId;
            viewmodel.ComponentId = componentId;
            viewmodel.InstanceId = instanceId;
            viewmodel.SortByElement = sortBy.ToList();
            var selectList = sortBy.Select((s) => new { Text = s, Value = s });
            var dprs = selectList.ToList();
            // The label is used for both the text and the value of each option.
            var sortByList = new SelectList(dprs, "Text", "Value");

            ViewData["sortBylist"] = sortByList;
            viewmodel.HasDesignerActions = hasDesignerActions;
            return View("~/Areas/HtmlPage/Views/Page/_DesignerFolderViewer.cshtml", viewmodel);
        }

        /// <summary>
        /// Builds the filtered model in one pass over the items. It counts types, applies the tag
        /// filter, then routes each item by type filter and search text into itemSource or
        /// groupSource, and finally sorts. When type filters are given, an item joins a list only
        /// if some filter string contains its DisplayType as a substring; for example, the filter
        /// "Flowchart" matches DisplayType "Flow".
        /// </summary>
        public DesignerFilteredModel DesignerFilter(string instanceId, string folderId, string sortType = "Name", DesignerFolderItem[] designerFolderItems = null, string[] filterbytype = null, string[] filterbytag = null, string searchText = null)
        {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var srv = ServiceHolder.ConfigurationStorageService;
            var filterItem = new DesignerFilteredModel();
            filterItem.InstanceId = instanceId;
            filterItem.itemSource = new List<DesignerFolderItem>();
            filterItem.groupSource = new List<DesignerFolderItem>();
            filterItem.itemFilterType = new Dictionary<string, int>();

            // Callers that have no cached array pass null, and the items are then fetched for the
            // folder.
            if (designerFolderItems == null)
            {
                designerFolderItems = srv.GetDesignerItems(userContext, folderId);
            }

            // An item with no thumbnail goes to groupSource only if none of its element types is
            // in this list. Items of these types, like items with a thumbnail, always go to
            // itemSource.
            string[] forcedTypes =
                new ElementType[]
                {
                    ElementType.Subprocess, ElementType.Flowchart, ElementType.Interactive,
                    ElementType.Rule, ElementType.Report, ElementType.ServiceProvider, ElementType.Integration,
                    ElementType.DataType, ElementType.Stage, ElementType.Event, ElementType.Widget
                }.Select((et) => et.ToString()).ToArray();

            // Used the to find the item type's count for filtering type
            foreach (var designerFolderItem in designerFolderItems)
            {
                // Types are counted before any filter runs, so the counts cover every item in the
                // folder. Only strings that parse as ElementType are counted; types ["Flowchart"]
                // and ["Flowchart","Rule"] give Flowchart=2, Rule=1.
                foreach (string type in designerFolderItem.ElementType)
                {
                    ElementType optionType;
                    if (Enum.TryParse(type, out optionType))
                    {
                        if (filterItem.itemFilterType.ContainsKey(type))
                        {
                            filterItem.itemFilterType[type] = filterItem.itemFilterType[type] + 1;
                        }
                        else
                        {
                            filterItem.itemFilterType.Add(type, 1);
                        }
                    }
                }

                // With tag filters, an item must have at least one tag equal to a filter, ignoring
                // case. Items skipped here go into neither list but are already counted above.
                if (filterbytag != null && filterbytag.Length >= 1 &&
                    (designerFolderItem.Tags == null ||
                     !designerFolderItem.Tags.Any(tag => filterbytag.Any(f => string.Equals(f, tag, StringComparison.OrdinalIgnoreCase)))))
                {
                    continue;
                }

                if (filterbytype != null && filterbytype.Length >= 1)
                {
                    // Group candidates are matched on name only. Unlike the item branch below,
                    // their tags are not searched.
                    if (!designerFolderItem.HasThumbnail && filterItem.groupSource != null && !(designerFolderItem.ElementType ?? new string[] {}).Any(et => forcedTypes.Any((fctype) => fctype.Equals(et))))
                    {
                        // Search text that is only whitespace counts as no search.
                        if (searchText != null && !String.IsNullOrWhiteSpace(searchText))
                        {
                            if (designerFolderItem.Name.ToLower().Contains(searchText.ToLower()) &&
                                filterbytype.Any(e => e.Contains(designerFolderItem.DisplayType)))
                            {
                                filterItem.groupSource.Add(designerFolderItem);
                            }
                        }
                        else
                        {
                            if (filterbytype.Any(e => e.Contains(designerFolderItem.DisplayType)))
                            {
                                filterItem.groupSource.Add(designerFolderItem);
                            }
                        }
                    }
                    else
                    {
                        // Item candidates match the search on name first and then on any tag, both
                        // as case-insensitive substrings through ToLower.
                        if (searchText != null && !String.IsNullOrWhiteSpace(searchText))
                        {
                            if (filterbytype.Any(e => e.Contains(designerFolderItem.DisplayType)) &&
                                                      designerFolderItem.Name.ToLower().Contains(searchText.ToLower()))
                            {
                                filterItem.itemSource.Add(designerFolderItem);
                            }
                            else if (filterbytype.Any(e => e.Contains(designerFolderItem.DisplayType)) &&
                                     designerFolderItem.Tags != null &&
                                     designerFolderItem.Tags.Any(tag => tag.ToLower().Contains(searchText.ToLower())))
                            {
                                filterItem.itemSource.Add(designerFolderItem);
                            }
                        }
                        else
                        {
                            if (filterbytype.Any(e => e.Contains(designerFolderItem.DisplayType)))
                            {
                                filterItem.itemSource.Add(designerFolderItem);
                            }
                        }
                    }
                }
                else
                {
                    // With no type filter but with search text, matches go to itemSource even if
                    // they would otherwise be group items, so groupSource stays empty.
                    if (searchText != null && !String.IsNullOrWhiteSpace(searchText))
                    {
                        if (designerFolderItem.Name.ToLower()
                                                    .Contains(searchText.ToLower()))
                        {
                            filterItem.itemSource.Add(designerFolderItem);
                        }
                        else if (designerFolderItem.Tags != null &&
                                 designerFolderItem.Tags.Any(
                                     tag => tag.ToLower().Contains(searchText.ToLower())))
                        {
                            filterItem.itemSource.Add(designerFolderItem);
                        }
                    }
                    else
                    {
                        // With no type filter and no search, the thumbnail and forced-type rule
                        // alone splits items between groups and items.
                        if (!designerFolderItem.HasThumbnail && filterItem.groupSource != null && !(designerFolderItem.ElementType ?? new string[] {}).Any(et => forcedTypes.Any((fctype) => fctype.Equals(et))))
                        {
                            filterItem.groupSource.Add(designerFolderItem);
                        }
                        else
                        {
                            filterItem.itemSource.Add(designerFolderItem);
                        }
                    }
                }
            }
            // Each case sorts both lists by the same key. Type sorts by the first element type,
            // and since the default string comparer orders null first, items with no types come
            // first.
            switch (sortType)
            {
                case "Name":
                    filterItem.itemSource = new List<DesignerFolderItem>((filterItem.itemSource.OrderBy(s => s.Name)));
                    if (filterItem.groupSource != null)
                        filterItem.groupSource = filterItem.groupSource.OrderBy(s => s.Name).ToList();
                    break;

                case "Type":
                    filterItem.itemSource =
                        new List<DesignerFolderItem>((filterItem.itemSource.OrderBy(s => s.ElementType.FirstOrDefault())));
                    if (filterItem.groupSource != null)
                        filterItem.groupSource = filterItem.groupSource.OrderBy(s => s.ElementType.FirstOrDefault()).ToList();
                    break;

                case "Create Date":
                    filterItem.itemSource =
                        new List<DesignerFolderItem>((filterItem.itemSource.OrderBy(s => s.CreatedOn)));
                    if (filterItem.groupSource != null)
                        filterItem.groupSource = filterItem.groupSource.OrderBy(s => s.CreatedOn).ToList();
                    break;

                case "Modify Date":
                    filterItem.itemSource =
                        new List<DesignerFolderItem>((filterItem.itemSource.OrderBy(s => s.ModifiedOn)));
                    if (filterItem.groupSource != null)
                        filterItem.groupSource = filterItem.groupSource.OrderBy(s => s.ModifiedOn).ToList();
                    break;
            }

            // Rebuilds the counts with keys added in case-insensitive alphabetical order; for
            // example, Rule then Flowchart becomes Flowchart then Rule.
            filterItem.itemFilterType =
                filterItem.itemFilterType.Keys.OrderBy((a) => a, StringComparer.CurrentCultureIgnoreCase)
                          .ToDictionary((p) => p, (p) => filterItem.itemFilterType[p]);

            return filterItem;
        }

        /// <summary>
        /// Filters a folder's items for the filtered-element view. Type and tag filters arrive as
        /// '|'-separated lists, and items come from the folder cache, which is refetched and
        /// refilled on a miss.
        /// </summary>
        public ActionResult DoDesignerFiltering(string folderid, string componentid, string instanceId, string filterby, string filterbytag, string searchText,
                                                string sortby, int currentpage = 0, int totalPages = 0, int numberOfItemsOnOnepage = 0, bool hasDesignerAction = true)
        {
            // A null or empty filter becomes an empty array, which DesignerFilter treats as no
            // filter because it checks Length >= 1.
            string[] filterby_result = string.IsNullOrEmpty(filterby) ? new string[] { } : filterby.Split('|');
            string[] filterbytag_result = string.IsNullOrEmpty(filterbytag) ? new string[] { } : filterbytag.Split('|');

            List<DesignerFolderItem> designerItemsList = null;
            ControlDataModel model = ControlDataCache.GetControlData(Designer_Folder_Prefix + folderid);

            if (model != null)
            {
                // The cast relies on the entry holding a DesignerFolderItem[], which is what both
                // Store calls in this controller put there.
                DesignerFolderItem[] items = (DesignerFolderItem[])model.Model;
                designerItemsList = items.ToList();
            }
            else
            {
                designerItemsList =
                    ServiceHolder.ConfigurationStorageService.GetDesignerItems(ZalvoVia.Security.UserContextHolder.GetCurrentUserContext(), folderid)
                                 .ToList();
                // Refills the cache so later filter calls for this folder reuse this fetch.
                ControlDataCache.Store(Designer_Folder_Prefix + folderid, new ControlDataModel() { Model = designerItemsList.ToArray(), FolderId = folderid });
            }

            DesignerFolderItem[] itemsList = designerItemsList.ToArray();

            // An empty search gives the same result in both branches, because DesignerFilter
            // ignores null or blank search text.
            var viewModel =
                (String.IsNullOrEmpty(searchText)) ?
                    DesignerFilter(instanceId, folderid, sortby, itemsList, filterby_result, filterbytag_result) :
                    DesignerFilter(instanceId, folderid, sortby, itemsList, filterby_result, filterbytag_result, searchText);

            viewModel.FolderId = folderid;
            viewModel.ComponentId = componentid;
            viewModel.InstanceId = instanceId;
            viewModel.HasDesignerActions = hasDesignerAction;

            return View("~/Areas/HtmlPage/Views/Page/_DesignerFolderFilteredElement.cshtml", viewModel);
        }

        /// <summary>
        /// Renders one page of filtered items. Unlike DoDesignerFiltering, filters here are
        /// ','-separated and the folder cache is not read; a null designerFolderItems makes
        /// DesignerFilter fetch from the service.
        /// </summary>
        public ActionResult RenderDesignerItem(string instanceId, string folderid, string componentid, string filterby, string filterbytag, string searchText, string sortby,
                                               DesignerFolderItem[] designerFolderItems = null, int currentpage = 0, int totalPages = 0, int numberOfItemsOnOnepage = 0)
        {
            string[] filterby_result = !String.IsNullOrEmpty(filterby) ? filterby.Split(',') : new string[] { };
            string[] filterbytag_result = !String.IsNullOrEmpty(filterbytag) ? filterbytag.Split(',') : new string[] { };

            DesignerFilteredModel viewmodel =
                (String.IsNullOrEmpty(searchText)) ?
                DesignerFilter(instanceId, folderid, sortby, designerFolderItems, filterby_result,filterbytag_result) :
                DesignerFilter(instanceId, folderid, sortby, designerFolderItems, filterby_result,filterbytag_result, searchText);

            viewmodel.currentPage = currentpage;
            viewmodel.numberOfPages = totalPages;
            viewmodel.numberOfDesignerItemOnOnePage = numberOfItemsOnOnepage;

            // Pages are counted from 1. With page 3 and 10 items per page, initialPage is 20.
            int initialPage = (currentpage * numberOfItemsOnOnepage) - numberOfItemsOnOnepage;
            int lastActualIndex;
            // For page 3 of size 10 with 25 items, 30 > 25, so lastActualIndex is 20 + (25 - 20) -
            // 1 = 24. With 40 items it would be 20 + 10 - 1 = 29.
            if ((initialPage + numberOfItemsOnOnepage) > viewmodel.itemSource.Count)
            {
                lastActualIndex = ((initialPage + (viewmodel.itemSource.Count - initialPage))) - 1;
            }
            else
            {
                lastActualIndex = ((initialPage + numberOfItemsOnOnepage)) - 1;
            }

            List<DesignerFolderItem> items = new List<DesignerFolderItem>();
            // The slice is applied only when paging is asked (a page and a page size above 0) and
            // this check holds. Otherwise, as with the default 0s, itemSource stays as the full
            // filtered and sorted list.
            if (currentpage > 0 && numberOfItemsOnOnepage > 0 && lastActualIndex <= viewmodel.itemSource.Count)
            {
                // Copies the inclusive index range from initialPage to lastActualIndex into the
                // page list.
                for (int i = initialPage; i <= lastActualIndex; i++)
                {
                    items.Add(viewmodel.itemSource[i]);
                }

                viewmodel.itemSource = items;
            }

            viewmodel.FolderId = folderid;
            viewmodel.ComponentId = componentid;
            return View("~/Areas/HtmlPage/Views/Page/_DesignerItemsView.cshtml", viewmodel);
        }

        /// <summary>
        /// The response is cached on both server and client for 180 seconds per registration id.
        /// The full image is loaded, not the thumbnail.
        /// </summary>
        [OutputCache(Duration = 180, VaryByParam = "elementRegistrationID", Location = System.Web.UI.OutputCacheLocation.ServerAndClient)]
        public ActionResult ShowPreviewImage(string elementRegistrationId, int? maxWidth = null, int? maxHeight = null)
        {
            return LoadImageResult(elementRegistrationId, false);
        }

        /// <summary>
        /// Only the entity id reaches the preview view, as the model's ComponentId.
        /// </summary>
        public ActionResult ShowPreview(string entityid, string folderId)
        {

            DesignerFilteredModel viewmodel = new DesignerFilteredModel();
            viewmodel.ComponentId = entityid;
            return View("~/Areas/HtmlPage/Views/Page/_DesignerItemThumbnailPreview.cshtml", viewmodel);

        }

        /// <summary>
        /// Dropping the entry makes the next DoDesignerFiltering call for this folder fetch fresh
        /// items.
        /// </summary>
        public void ClearDesignerItemCache(string componentId, string folderId)
        {
            ControlDataCache.Remove(Designer_Folder_Prefix + folderId);
        }

        /// <summary>
        /// Thumbnail counterpart of ShowPreviewImage, cached 180 seconds per entity id on server
        /// and client.
        /// </summary>
        [OutputCache(Duration = 180, VaryByParam = "entityId" ,Location = System.Web.UI.OutputCacheLocation.ServerAndClient)]
        public ImageResult LoadDesignerThumbnailImage(string entityId)
        {
            return LoadImageResult(entityId, true);
        }

        /// <summary>
        /// Decodes the bytes from ImagesCache with System.Drawing and reports the decoded width and
        /// height. The MemoryStream stays open because GDI+ needs the source stream for as long as
        /// the Image lives.
        /// </summary>
        public ImageResult LoadImageResult(string entityId, bool isThumbNail = true)
        {
            byte[] byteArr = null;
            byteArr = ImagesCache.GetValue(entityId, isThumbNail);
            MemoryStream ms = new MemoryStream(byteArr);
            Image image = Image.FromStream(ms);
            return new ImageResult(image, image.Width, image.Height);
        }

        /// <summary>
        /// Loads the report's raw data for the folder only when both ids are non-blank. Otherwise
        /// it returns empty content, so the page gets no activity list.
        /// </summary>
        public ActionResult ViewFolderActivityList(string reportId, string folderId, string componentId)
        {
            if (!string.IsNullOrWhiteSpace(reportId) && !string.IsNullOrWhiteSpace(folderId))
            {
                ReportViewResult res = ServiceHolder.ReportViewService.LoadReportRawData(ContextHolder.GetCurrentUserContext(), reportId, folderId);
                ViewData["componentId"] = componentId;
                return PartialView("~/Areas/HtmlPage/Views/Page/_FolderActivityList.cshtml", res);
            }
            else
            {
                return Content("");
            }
        }

        /// <summary>
        /// The knowledge base result becomes the view model, and the instance id goes to the view
        /// through ViewBag.
        /// </summary>
        public ActionResult ShowKnowledgeBaseContent(TorveNor.ServiceLayer.Services.KnowledgeBase.KnowledgeBaseResult result, string instanceId)
        {
            ViewBag.InstanceId = instanceId;
            return View("~/Areas/HtmlPage/Views/Page/_KnowledgeBaseResult.cshtml", result);
        }
    }
}
