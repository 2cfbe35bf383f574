/*
 * Serves the browser side of the property-grid editors: expanding data-definition and merge-field
 * trees, returning the partial views for the merge text editors and a folder picker, and taking
 * chosen values. Tree expansion reads a model stored in ControlDataCache under a key, walks it by
 * a dot-separated path of labels, initializes the chosen node, and returns its children as
 * "Label#$#flag" strings plus a data path. GetDataDefinitionTreeExpandedView takes such strings,
 * separated by "|#|", and turns them back into folder-like view models for rendering. Chosen
 * values go through SetValue with an editing context id and a property path, and ClearCacheValue
 * drops a cached model by its key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using TorveNor.Design.Properties;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Security;
using TorveNor.ServiceLayer;
using Newtonsoft.Json;

namespace ZalvoVia.Mvc.Host.Controllers
{
    public partial class ActionController : DecisionsController
    {
        public ActionResult GetDataDescriptionTreeExpandedNodes(string ModelKey, string Label, string dataPath)
        {
            // Stays null when the key is blank or nothing is cached under it; the method then
            // returns an empty node list and an empty DataPath.
            RootDataDefinitionNodeModel rootModel = null;
            if (!string.IsNullOrWhiteSpace(ModelKey))
            {
                ControlDataModel cachedModel = ControlDataCache.GetControlData(ModelKey);
                if (cachedModel != null)
                {
                    // The cached entry must hold a RootDataDefinitionNodeModel; any other model
                    // type makes this cast throw.
                    rootModel = (RootDataDefinitionNodeModel)cachedModel.Model;
                }
            }
            var retVal = new Dictionary<string, object>();
            var tmpNodes = new List<IHtmlNodeModel>();
            var dataPathRetVal = "";
            if (rootModel != null && rootModel.Model.Nodes.Any())
            {
                IHtmlNodeModel dataDefinitionNodeModel = null;
                if (!string.IsNullOrWhiteSpace(dataPath))
                {
                    // Each segment is matched by exact label one level deeper. For
                    // "Order.Customer", the root node labeled Order is found first, then its child
                    // labeled Customer, and Label is then looked up among Customer's children.
                    string[] path = dataPath.Split('.');
                    IHtmlNodeModel tmpParent = null;
                    foreach (var s in path)
                    {
                        string parentNode = s;
                        if (tmpParent == null)
                            tmpParent = rootModel.Model.Nodes.FirstOrDefault(n => n.Label == parentNode);
                        else
                            tmpParent = tmpParent.Children.Nodes.FirstOrDefault(n => n.Label == parentNode);
                    }
                    dataDefinitionNodeModel = tmpParent.Children.Nodes.FirstOrDefault(n => n.Label == Label);
                }
                else
                {
                    dataDefinitionNodeModel = rootModel.Model.Nodes.FirstOrDefault(n => n.Label == Label);
                }

                // A cast of null gives null, so a label with no match skips the block below. A
                // match of another node type makes the cast throw.
                var nodeModel = (HtmlNodeModelBase<DataDefinitionTreeModel>)dataDefinitionNodeModel;
                if (nodeModel != null)
                {
                    // Initialize is called before Nodes is read, so the children exist when they
                    // are copied out for the response.
                    nodeModel.Model.Initialize();
                    tmpNodes.AddRange(nodeModel.Model.Nodes);
                    dataPathRetVal = nodeModel.Model.DataPath;
                }
            }

            // Each child is encoded as its label, "#$#", then "true" for a leaf or "false"
            // otherwise. GetDataDefinitionTreeExpandedView splits on the same separator.
            retVal.Add("Node", tmpNodes.Select(n => n.Label + "#$#" + (n is DataDefinitionLeafNodeModel ? "true" : "false")));
            retVal.Add("DataPath", dataPathRetVal);

            return Json(retVal.ToArray());
        }

        public ActionResult GetDataDefinitionTreeExpandedView(string nodeModels, string dataPath)
        {
            // Empty entries are dropped, so a leading or trailing "|#|" adds no tree node.
            string[] nodes = nodeModels.Split(new [] { "|#|"}, StringSplitOptions.RemoveEmptyEntries);

            List<FolderForTreeViewModel> treeViewModels = new List<FolderForTreeViewModel>();
            for (int i = 0; i < nodes.Length; i++)
            {
                 
                string node = nodes[i];
                // Index 1 is read below, so every entry must carry the "#$#" flag. An entry with
                // only a label gives a one-element array.
                string[] keyAndLabel = node.Split(new [] { "#$#" }, StringSplitOptions.RemoveEmptyEntries);

                treeViewModels.Add(new FolderForTreeViewModel()
                {
                    FolderForTree =
                        new TorveNor.ServiceLayer.Services.Folder.FolderForTree()
                        {
                            FolderID = "",
                            FolderName = keyAndLabel.First(),
                            FolderTypeName = "Folder",
                            CreatedBy = String.Empty,
                            Hidden = false,
                            FullPath = string.IsNullOrWhiteSpace(dataPath) ? String.Empty : dataPath,
                            EntityFolderID = string.Empty,
                            ShowInTree = true,
                            SubMenuBehavior =
                                TorveNor.ServiceLayer.Services.Folder.SubMenuBehavior.None,
                            SubMenuGroupName = string.Empty,
                            HasSubFolders = keyAndLabel[1] == "false" ? true : false,
                        }
                });
            }
            return PartialView("~/Views/Action/RelationsTreeView.cshtml", treeViewModels.ToArray());
        }

        public ActionResult SubmitDataDescriptionPathEditorValue(string editingContextId, string path, string selectedvalue)
        {
            // The value is stored exactly as received. SubmitMergeTextEditorValue unescapes its
            // value first.
            SetValue(editingContextId, path, selectedvalue);
            return new EmptyResult();
        }

        public ActionResult ClearCacheValue(string Id)
        {
            // Removes the model that the tree-expansion actions look up by ModelKey. Later
            // expansions with that key return empty results until it is cached again.
            ControlDataCache.Remove(Id);
            return new EmptyResult();
        }

        public ActionResult GetMergeTextEditorDialog(string contextId, string sessionId, string allowFormating)
        {
            ViewBag.ContextId = contextId;
            ViewBag.SessionId = sessionId;
            ViewBag.AllowFormating = allowFormating;
            return PartialView("~/Views/Action/PropertyGrid/MergeTextEditorDialog.cshtml");
        }

        public ActionResult GetMergeEditor(string contextId, string sessionId, string allowFormating)
        {
            ViewBag.ContextId = contextId;
            ViewBag.SessionId = sessionId;
            ViewBag.AllowFormating = allowFormating;
            return PartialView("~/Views/Action/PropertyGrid/MergeEditor.cshtml");
        }

        public ActionResult GetMergeEditorTreeExpandedNodes(string ModelKey, string Label, string dataPath)
        {
            // The cached entry must be a MergeEditorDataTreeModel. Unlike the data-definition
            // variant, its Nodes are read directly rather than through a wrapped Model.
            MergeEditorDataTreeModel priviousModel = null;
            if (!string.IsNullOrWhiteSpace(ModelKey))
            {
                ControlDataModel cachedModel = ControlDataCache.GetControlData(ModelKey);
                if (cachedModel != null)
                {
                    priviousModel = (MergeEditorDataTreeModel)cachedModel.Model;
                }
            }
            var retVal = new Dictionary<string, object>();
            var tmpNodes = new List<IHtmlNodeModel>();
            var dataPathRetVal = "";
            if (priviousModel != null && priviousModel.Nodes.Any())
            {
                IHtmlNodeModel dataDefinitionNodeModel = null;
                if (!string.IsNullOrWhiteSpace(dataPath))
                {
                    // The path is walked the same way as in GetDataDescriptionTreeExpandedNodes:
                    // one exact label match per dot-separated segment, starting from the top-level
                    // nodes.
                    string[] path = dataPath.Split('.');
                    IHtmlNodeModel tmpParent = null;
                    foreach (var s in path)
                    {
                        string parentNode = s;
                        if (tmpParent == null)
                            tmpParent = priviousModel.Nodes.FirstOrDefault(n => n.Label == parentNode);
                        else
                            tmpParent = tmpParent.Children.Nodes.FirstOrDefault(n => n.Label == parentNode);
                    }
                    dataDefinitionNodeModel = tmpParent.Children.Nodes.FirstOrDefault(n => n.Label == Label);
                }
                else
                {
                    dataDefinitionNodeModel = priviousModel.Nodes.FirstOrDefault(n => n.Label == Label);
                }

                var node = (MergeEditorNodeModel)dataDefinitionNodeModel;
                if (node != null)
                {
                    node.Model.Initialize();
                    tmpNodes.AddRange(node.Model.Nodes);
                    // The returned path is built from the request path rather than taken from the
                    // model. For dataPath "Order.Customer" and CurrentPath "Address", the result
                    // is "Order.Customer.Address"; a blank dataPath gives just "Address".
                    dataPathRetVal =  string.IsNullOrWhiteSpace(dataPath) ? String.Empty + node.Model.CurrentPath : dataPath+"."+node.Model.CurrentPath ;
                }
            }

            // Uses the same "Label#$#flag" format as the data-definition tree, and both branches
            // produce "false".
            retVal.Add("Node", tmpNodes.Select(n => n.Label + "#$#" + (n is MergeEditorNodeModel ? "false" : "false")));
            retVal.Add("DataPath", dataPathRetVal);

            return Json(retVal.ToArray());
        }

        public ActionResult GetMergeRichTextEditor(string contextId, string sessionId, string allowFormating, string id)
        {
            ViewBag.ContextId = contextId;
            ViewBag.SessionId = sessionId;
            ViewBag.AllowFormating = allowFormating;
            ViewBag.Id = id;
            return PartialView("~/Views/Action/PropertyGrid/MergeRichTextEditor.cshtml");
        }

        public ActionResult SubmitMergeTextEditorValue(string editingContextId, string path, string selectedvalue)
        {
            // The client sends the editor text percent-escaped. It is decoded here, so "%3Cb%3E"
            // is stored as "<b>".
            selectedvalue = Uri.UnescapeDataString(selectedvalue);
            SetValue(editingContextId, path, selectedvalue);
            return new EmptyResult();
        }

        public ActionResult GetAssignments(string folderId, string isCurrent, string stateName)
        {
            // Only the exact lowercase string "true" selects the current version; "True", an empty
            // string or null all give false.
            bool isCurrentVersion = (isCurrent == "true") ? true : false;
            var data = AssignmentHelper.GetAssignments(isCurrentVersion, folderId, stateName);

            return Json(data);
        }

        private ContextProviderNodeModel GetContextProviderNodeModel(string pathString, string editorId)
        {
            // The path arrives comma-separated, and its segments are passed unchanged as the
            // snapshot path, for example "a,b" becomes ["a", "b"].
            var path = pathString.Split(',');
            ContextProviderNode contextProviderNode = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editorId, path);
           
            return new ContextProviderNodeModel { EditingContextID = editorId, ContextProviderNode = contextProviderNode, Path = path };

        }

        public ActionResult LoadFolderPickerContent(string callbackMethod)
        {
            // The callback name is passed to the view through ViewData rather than the model, so
            // the view can invoke it when a folder is picked.
            ViewData["CallbackFolderPickerContent"] = callbackMethod;
            TorveNor.ServiceLayer.Utilities.AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            TorveNor.ServiceLayer.Services.Folder.FolderServiceClient folderService = ServiceHolder.FolderService;
            TorveNor.ServiceLayer.Services.Folder.FolderForTree[] rootFolders = folderService.GetMyRootFoldersForTree(context);
            FolderForTreeViewModel folderViewModel = null;
            List<FolderForTreeViewModel> list = new List<FolderForTreeViewModel>();
            // If the service returns null, the view still renders, with an empty list.
            if (rootFolders != null)
            {
                foreach (TorveNor.ServiceLayer.Services.Folder.FolderForTree folder in rootFolders)
                {
                    folderViewModel = new FolderForTreeViewModel() { FolderForTree = folder };
                    list.Add(folderViewModel);
                }
            }
            return PartialView("~/Views/Action/PropertyGrid/FolderPickerContent.cshtml", list);
        }
    }
}
