/*
 * Builds the folder-and-report tree for the report picker page and returns it to a partial view,
 * with settings from the request model copied into ViewBag. GetReportForTree asks the report view
 * service for the base tree and adjusts it from a JSON list of picker sources: it drops the
 * "Current Folder" node or adds a synthetic "All Folders" root node. When a report is selected and
 * that root node exists, DisplayReportView looks up the report's parent folders. It then uses
 * AddChildrenToItem to load each folder's contents one level at a time, so the path down to the
 * report is already filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using ZalvoVia.Mvc.Host.Helpers;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
         /// <summary>
         /// Renames the synthetic "All Folders" node to the label from the model before rendering,
         /// whether or not a selected report's path is expanded.
         /// </summary>
         public ActionResult DisplayReportView(ReportViewerTreeModel reportViewerTree)
         {
            var reportForTree = GetReportForTree(reportViewerTree.DefaultReportId, reportViewerTree.DefaultFolderId, reportViewerTree.CurrentFolderId,
             reportViewerTree.SelectedPickerReportSource, reportViewerTree.ShowDefaultReportList);

            var userContextSelfProvided = ContextHolder.GetCurrentUserContext();
            var parentFolderIds = new List<string>();

            // The path is expanded only under the "All Folders" node, which GetReportForTree adds
            // only when the picker sources include "Root".
            var allFoldersExists = reportForTree.Any(f => f.Name == "All Folders");

             if (!string.IsNullOrWhiteSpace(reportViewerTree.SelectedReportId))
             { 
                if (allFoldersExists)
                {  
                    var element = ServiceHolder.FolderService.GetEntityByID(userContextSelfProvided, reportViewerTree.SelectedReportId);

                    if (element != null && !String.IsNullOrEmpty(element.FolderID))
                    {
                        // The ids are collected from the report's own folder upward through the
                        // folder service's parent lookup.
                        var parentIds = ServiceHolder.FolderService.GetParentFolders(userContextSelfProvided, element.FolderID);
                        parentFolderIds.AddRange(parentIds.Select(s => s.FolderId));
                    }

                    if (parentFolderIds.Any())
                    {
                       if (parentFolderIds.Count > 1)
                       {
                         // Expansion happens only when there are at least two parent ids; with
                         // one, the list is still passed to the view but no children are loaded
                         // here. Reversing puts the ids in the order the loop below descends
                         // through them.
                         parentFolderIds.Reverse();
                         if (reportForTree.Count(f => f.Name == "All Folders") > 0)
                         {
                           var allFolders = reportForTree.FirstOrDefault(f => f.Name == "All Folders");
                           allFolders.Name = reportViewerTree.RooltFolderLabel;
                           if (allFolders != null && allFolders.Children != null && allFolders.Children.Count(c => c.Name == "Folders") > 0)
                           {
                                   var folders = allFolders.Children.FirstOrDefault(c => c.Name == "Folders");
                                   ReportForTree[] children = null;
                                   // Each step loads one folder's contents into the "Folders" node
                                   // of the previous level. For example, with ids [A, B], A's
                                   // contents go under the top "Folders" node, then B's under the
                                   // "Folders" node among A's items.
                                   for (int i = 0; i < parentFolderIds.Count; i++)
                                   {
                                     var parentFolderId = parentFolderIds[i];
                                     if (children == null)
                                     {
                                        children = AddChildrenToItem(folders, parentFolderId);
                                     }
                                     else
                                     {
                                        children = AddChildrenToItem(children.FirstOrDefault(c => c.Name == "Folders"), parentFolderId);
                                     }
                                   }

                                   // Finally loads the selected report's own folder beneath the
                                   // deepest level reached, so the report itself appears in the
                                   // tree.
                                   AddChildrenToItem(children.FirstOrDefault(c => c.Name == "Folders"), element.FolderID);
                           }
                         }
                       }
                    }
                }
              }
            // After the rename above this lookup usually finds nothing, so it renames the node
            // only when the expansion branch did not run.
            var folder = reportForTree.FirstOrDefault(f => f.Name == "All Folders");
            if (folder != null)
            {
                folder.Name = reportViewerTree.RooltFolderLabel;
            }
            ViewBag.DefaultReportID = reportViewerTree.DefaultReportId;
            ViewBag.InstanceID = reportViewerTree.InstanceId;
            ViewBag.FolderID = reportViewerTree.CurrentFolderId;
            ViewBag.DisplayViewType = reportViewerTree.DisplayViewType;
            ViewBag.OutPutOption = reportViewerTree.OutputOption;
            ViewBag.AllowReportSelection = reportViewerTree.AllowReportSelection;
            ViewBag.HideSilverPartHeader = reportViewerTree.HideHeader;
            ViewBag.ComponentID = reportViewerTree.ComponentId;
            // The view receives these ids to open the path to the selected report. The list stays
            // empty when nothing is selected, when the report has no folder, or when the "All
            // Folders" node is absent.
            ViewBag.parentFolderIds = parentFolderIds;
            ViewBag.selectedReportID = reportViewerTree.SelectedReportId;
            ViewBag.showHeaderRightSide = reportViewerTree.ShowHeaderRightSide;
            ViewBag.defaultFolderId = reportViewerTree.DefaultFolderId;

            return View("~/Areas/HtmlPage/Views/Page/_ReportViewPicker.cshtml", reportForTree);
         }


        /// <summary>
        /// Replaces the node's existing children with the folder's reports for the current user and
        /// returns that same array, so the caller can keep descending from it.
        /// </summary>
        private ReportForTree[] AddChildrenToItem(ReportForTree parent, string parentId)
        {
            var reportViewService = ServiceHolder.ReportViewService;

            var childReports = reportViewService.GetFolderReportsForTree(ContextHolder.GetCurrentUserContext(), parentId);

            parent.Children = childReports;

            return childReports;
        }


        private ReportForTree[] GetReportForTree(string defaultReportId, string defaultFolderId, string currentFolderID, 
                                                 string selectedPickerReportSource, bool showDefaultReportList)
        {
            var defaultUserContext = ContextHolder.GetCurrentUserContext();

            var reportViewService = ServiceHolder.ReportViewService;

            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

            string[] report = null;
            // The source string is expected to be a JSON array of strings; when it is empty,
            // report stays null and the code acts as if neither "Current" nor "Root" was chosen.
            if (!string.IsNullOrEmpty(selectedPickerReportSource))
            {
                report = serializer.Deserialize<string[]>(selectedPickerReportSource);
            }
            // Without "Current", the current folder id is cleared so the service does not get it
            // as the current folder.
            if (report == null || !report.Contains("Current"))
            {
                currentFolderID =  null;
            }

            var reports = reportViewService.GetReportsForTree(defaultUserContext, defaultReportId, defaultFolderId, currentFolderID, showDefaultReportList, true, false);

            var reportsAsList = new List<ReportForTree>(reports);

            // The comparison uses the possibly cleared id. For example, with defaultFolderId "F1"
            // and no "Current" source, "F1" differs from null and the "Current Folder" node is
            // removed. With both ids null, nothing is removed.
            if (defaultFolderId != currentFolderID)
            {
               if (report == null || !report.Contains("Current"))
               {
                 var currentFolder = reports.FirstOrDefault(f => f.Name == "Current Folder");
                 reportsAsList.Remove(currentFolder);
               }
            }

            if (report != null)
            {
                  // A null folder id asks the service for the top-level listing, which becomes the
                  // children of the added "All Folders" node.
                  if (report.Contains("Root"))
                  {
                    var refReports = reportViewService.GetFolderReportsForTree(defaultUserContext, null);

                    var refReportsAsChildren = new ReportForTree { Name = "All Folders" };
                    refReportsAsChildren.Children = refReports;
                    reportsAsList.Add(refReportsAsChildren);

                  }
            }

            return reportsAsList.ToArray();
        }
    }
}
