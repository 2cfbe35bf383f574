/*
 * Handles entity search for the host: it renders the advanced search form, runs a filtered search
 * through the folder service, and turns each hit into a report row for a data grid. It also
 * returns JSON suggestions for a search box. Suggestions branch on the input: text starting with a
 * slash or backslash is looked up as a folder path, and anything else as an entity search capped
 * at ten results, each with its tags. Every service call passes the current user context from
 * ContextHolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.Search;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.Design.Report;
using TorveNor.Utilities;

namespace ZalvoVia.Mvc.Host.Controllers
{
    public class SearchController : Controller
    {
        [ChildActionOnly]
        public ActionResult AdvancedSearch()
        {
            // The form starts with hidden entities excluded, whereas SearchEntities defaults
            // excludeHidden to false when a request omits it.
            EntitySearchViewModel model = new EntitySearchViewModel() {ExcludeHidden = true };
            // A full view path is given because the partial's file name, _AdvancedSearch, does not
            // match the action name.
            return View("~/Views/Search/_AdvancedSearch.cshtml", model);
        }

        /// <summary>
        /// Every filter is optional. Before the call, a null textToSearch becomes an empty string
        /// and a null entityType becomes an empty array, while tags is passed on as received.
        /// </summary>
        public ActionResult SearchEntities(string textToSearch, string[] entityType, string[] tags,
            bool excludeHidden = false, bool searchDescription = false, DateTime? olderThan = null,
            DateTime? newerThan = null, bool createdByMe = false, bool lastUpdatedByMe = false, DateTime? updatedWithinDays = null,
            DateTime? notUpdatedWithinDays = null, string folderType = "0", string folderId = "0")
        {
            // Search folder part
            FolderServiceClient folderServiceClient = ServiceHolder.FolderService;
            // Both stay null for any folderType other than "0" or "1", so the search then runs
            // without a folder scope. With the defaults, folderType "0" and folderId "0", the
            // search is scoped as a flow search rooted at id "0".
            FolderSearchType? folderSearchType = null;
            string rootFolderId = null;
            if (folderType == "0")
            {
                rootFolderId = folderId;
                folderSearchType = FolderSearchType.Flow;
            }
            // A "1" selects folder scope instead; the two checks cannot both match.
            if (folderType == "1")
            {
                rootFolderId = folderId;
                folderSearchType = FolderSearchType.Folder;
            }


            // Invoke search method
            EntityHeaderData[] searchResult = folderServiceClient
                .SearchEntities(ContextHolder.GetCurrentUserContext(), textToSearch ?? string.Empty,
                (entityType ?? new string[0]).Select(t => new EntityTypeInfo() {EntityTypeName = t}).ToArray(),
                excludeHidden, searchDescription, olderThan, newerThan, createdByMe, lastUpdatedByMe, updatedWithinDays,
                notUpdatedWithinDays, tags, rootFolderId, folderSearchType);

            // Generating report from result
            Tuple<String, ReportRow>[] reportData = searchResult
                .Select(data => new Tuple<String, ReportRow>(data.FolderID, new ReportRow()
                    {
                        Data = new[]
                        {
                            new DataPair() {Name = "Id", OutputValue = data.Id},
                            new DataPair() {Name = "EntityName", OutputValue = data.EntityName},
                            new DataPair() {Name = "ModifiedBy", OutputValue = data.ModifiedBy},
                            new DataPair() {Name = "ModifiedDate", OutputValue = data.ModifiedDate},
                            new DataPair() {Name = "CreatedBy", OutputValue = data.CreatedBy},
                            new DataPair() {Name = "CreatedOn", OutputValue = data.CreatedOnDate},
                            new DataPair() {Name = "ShortTypeName", OutputValue = data.ShortTypeName},
                            new DataPair() {Name = "State", OutputValue = data.State},
                            new DataPair() {Name = "Hidden", OutputValue = data.Hidden}
                        },
                        EntityActions = new[]
                        {
                            new EntityReportAction
                            {
                                // Each row carries one action holding the entity's id and type
                                // name, so the grid can act on that entity.
                                EntityID = data.Id,
                                EntityTypeName = data.TypeName
                            }
                        },
                        PreviewText = data.EntityDescription
                    })).ToArray();

            // Passing report to view
            EntitySearchResultsViewModel viewModel = new EntitySearchResultsViewModel()
            {
                Report = new DataGrid()
                {
                    Columns = FolderData.Columns,
                    Rows = reportData
                }
            };
            // Each row is paired with its hit's FolderID in a tuple, and the grid's columns come
            // from FolderData.Columns rather than from the rows' DataPair names.
            return View(viewModel);
        }

        public ActionResult GetSuggestions(string searchTerm)
        {
            // A null searchTerm throws here. For example, "/Projects" or "\Projects" goes to the
            // path lookup, and "Projects" goes to the entity search.
            if (searchTerm.StartsWith("/") || searchTerm.StartsWith("\\"))
            {
                return this.GetSuggestionsForPath(searchTerm);
            }
            else
            {
                return this.GetSuggestionsForEntity(searchTerm);
            }
        }

        public ActionResult GetSuggestionsForPath(string searchTerm)
        {
            List<EntitySearchSuggestionModel> suggestions = new List<EntitySearchSuggestionModel>();
            FolderServiceClient folderServiceClient = ServiceHolder.FolderService;
            // Any exception from the folder lookup is swallowed, so a failing or unmatched path
            // returns an empty JSON array instead of an error.
            try
            {
                suggestions.AddRange(folderServiceClient.GetFoldersByPath(ContextHolder.GetCurrentUserContext(), searchTerm).Select(f => new EntitySearchSuggestionModel(f)));
            }
            catch
            {
            }
            // AllowGet is needed for MVC to return JSON in answer to a GET request.
            var output = Json(suggestions, JsonRequestBehavior.AllowGet);
            return output;
        }

        public ActionResult GetSuggestionsForEntity(string searchTerm)
        {
            List<EntitySearchSuggestionModel> suggestions = new List<EntitySearchSuggestionModel>();
            // A term made only of slashes and backslashes splits into nothing and gets an empty
            // list without any service call; "a/b" splits into two parts and goes on to the
            // search.
            if (searchTerm.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).Length > 0)
            {
                FolderServiceClient folderServiceClient = ServiceHolder.FolderService;
                // One tagging client is created here and reused for the tag lookup of each kept
                // result.
                var taggingServiceClient = new TorveNor.ServiceLayer.Services.Tagging.TaggingServiceClient();
                try
                {
                    // The search covers names and descriptions and excludes hidden entities, with
                    // no type, date, tag or folder filter. Only the first ten hits are kept, and
                    // each is given its tags. An exception from the search or from any tag lookup
                    // is swallowed, and whatever was added before it is returned.
                    suggestions.AddRange(folderServiceClient.SearchEntities(ContextHolder.GetCurrentUserContext(), searchTerm, null, true, true, null, null, false, false, null, null, null, null, null).Take(10).Select(e => new EntitySearchSuggestionModel(e, taggingServiceClient.GetTags(ContextHolder.GetCurrentUserContext(), e.Id, e.TypeName))));
                }
                catch
                {
                }
            }

            return Json(suggestions, JsonRequestBehavior.AllowGet);

        }

    }
}
