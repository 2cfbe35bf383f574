/*
 * Serves a controller's browser requests for editors, bulk actions, imports and theme data, mostly
 * returning partial views, JSON or empty results. Bulk entity actions take a JSON array of entity
 * descriptors, check it is present, deserialize it and pass it with the current user context to
 * the common action service. The wizard actions keep the node model and a per-editor step counter
 * alive across requests by writing TempData values back after reading them. Import works in three
 * calls against one cached control model: ImportFile once per uploaded file, then
 * UploadImportedFile, then ClearServerImportEntitiesActionData to drop the cached state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TorveNor.ServiceLayer;
using System.Web.Security;
using System.Drawing;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Form;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.Properties;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Helpers.Theming;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using Newtonsoft.Json;
using Welnotec.Components.Page;
using ZalvoVia.Mvc.Host.Tree;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Services.ImportExport;

namespace ZalvoVia.Mvc.Host.Controllers
{
	public partial class ActionController : DecisionsController
	{
		/// <summary>
		/// Evaluated once when the controller instance is created, and copied into ViewBag so the
		/// property grid views can adapt their layout.
		/// </summary>
		readonly bool isMobileRequest = Helpers.Helpers.IsMobileNotIpad();

		private static Dictionary<string, bool> isViewAvailable = new Dictionary<string, bool>();

        /// <summary>
        /// Action binded to editor of RTE filter for Report Control.
        /// </summary>
        public ActionResult ShowfiltersRTE(string reportContextId, string instanceId, string ShowRTEFilter, string callbackOfAdvancedDialog)
        {

            ReportViewConfiguration config = new ReportViewConfiguration();
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            string editContext = string.Empty;
            ReportViewServiceClient client = ServiceHolder.ReportViewService;
            ReportViewContext rvContext = new ReportViewContext();
            // Build edit context

            if (reportContextId != null)
            {
                // The runtime edit context built from the report context is registered as an
                // editor, and the returned id is used both to take the node snapshot and as the
                // model's EditingContextID.
                ReportViewServiceClient client1 = ServiceHolder.ReportViewService;
                editContext = client1.BuildRuntimeEditContext(userContext, reportContextId);
                //then register the context with the service
                string s = ServiceHolder.ContextProviderService.RegisterEditor(userContext, editContext);
                ContextProviderNode node = ServiceHolder.ContextProviderService.GetSnapshot(userContext, s);
                ContextProviderNodeModel contextProviderNodeModel = new ContextProviderNodeModel();
                contextProviderNodeModel.EditingContextID = s;
                contextProviderNodeModel.ContextProviderNode = node;

                ViewData["CallbackOfAdvancedDialog"] = callbackOfAdvancedDialog;
                // Gives the view an instance-specific name, for example instanceId "r1" yields
                // "LoadReportRTEOpenClose_r1", so several report controls on one page do not
                // collide.
                ViewData["LoadReportRTEOpenClose"] = "LoadReportRTEOpenClose_" + instanceId;
                ViewData["ShowRTEFilter"] = ShowRTEFilter;

            
                ViewBag.IsMobileRequest = isMobileRequest;

                return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", contextProviderNodeModel);
            }
            
            // With no report context there is nothing to edit, so no view is rendered.
            return null;
        }

		public ActionResult ProcessMultiConfirmAction(string entityInfo)
		{
			// Create serializer
			var jss = new System.Web.Script.Serialization.JavaScriptSerializer();

			// An empty or missing payload fails before any service call, so the service never
			// receives an empty batch from this action.
			if (string.IsNullOrEmpty(entityInfo))
				throw new ArgumentNullException("entityInfo");

			// The payload must be a JSON array whose objects map onto EntityAction properties; a
			// malformed string makes the deserializer throw.
			EntityAction[] entityArray = jss.Deserialize<EntityAction[]>(entityInfo);

			ServiceHolder.CommonActionService.ProcessMultiConfirmAction(ContextHolder.GetCurrentUserContext(), entityArray);

			return new EmptyResult();
		}

		/// <summary>
		/// Same flow as ProcessMultiConfirmAction, but the notes text is passed through unchecked
		/// and may be null.
		/// </summary>
		public ActionResult ProcessMultiApproveAction(string entityInfo, string notes)
		{
			// Create serializer
			var jss = new System.Web.Script.Serialization.JavaScriptSerializer();

			if (string.IsNullOrEmpty(entityInfo))
				throw new ArgumentNullException("entityInfo");

			EntityAction[] entityArray = jss.Deserialize<EntityAction[]>(entityInfo);

			ServiceHolder.CommonActionService.ProcessMultiApproveAction(ContextHolder.GetCurrentUserContext(), entityArray, notes);

			return new EmptyResult();
		}

		public ActionResult ProcessMultiRejectAction(string entityInfo, string notes)
		{
			// Create serializer
			var jss = new System.Web.Script.Serialization.JavaScriptSerializer();

			if (string.IsNullOrEmpty(entityInfo))
				throw new ArgumentNullException("entityInfo");

			EntityAction[] entityArray = jss.Deserialize<EntityAction[]>(entityInfo);

			ServiceHolder.CommonActionService.ProcessMultiRejectAction(ContextHolder.GetCurrentUserContext(), entityArray, notes);

			return new EmptyResult();
		}

		public ActionResult ProcessMultiConfirmGoToFolderAction(string entityInfo)
		{
			// Create serializer
			var jss = new System.Web.Script.Serialization.JavaScriptSerializer();

			if (string.IsNullOrEmpty(entityInfo))
				throw new ArgumentNullException("entityInfo");

			EntityAction[] entityArray = jss.Deserialize<EntityAction[]>(entityInfo);

			ServiceHolder.CommonActionService.ProcessMultiConfirmGoToFolderAction(ContextHolder.GetCurrentUserContext(), entityArray);

			return new EmptyResult();
		}

		/// <summary>
		/// Deletion of every listed entity happens in one service call; the action returns nothing
		/// for the client to render.
		/// </summary>
		public ActionResult DeleteMultiEntityAction(string entityInfo)
		{
			// Create serializer
			var jss = new System.Web.Script.Serialization.JavaScriptSerializer();

			if (string.IsNullOrEmpty(entityInfo))
				throw new ArgumentNullException("entityInfo");

			EntityAction[] entityArray = jss.Deserialize<EntityAction[]>(entityInfo);

			ServiceHolder.CommonActionService.DeleteMultiEntityAction(ContextHolder.GetCurrentUserContext(), entityArray);

			return new EmptyResult();
		}

		public ActionResult ProcessMultiIntAction(string entityInfo, string answer)
		{
			// Create serializer
			var jss = new System.Web.Script.Serialization.JavaScriptSerializer();

			if (string.IsNullOrEmpty(entityInfo))
				throw new ArgumentNullException("entityInfo");

			if (string.IsNullOrEmpty(answer))
				throw new ArgumentNullException("answer");

			// The answer must be an integer string; "3" becomes 3, while text such as "abc" throws
			// a FormatException before the entities are deserialized.
			int userLevel = Convert.ToInt32(answer);

			EntityAction[] entityArray = jss.Deserialize<EntityAction[]>(entityInfo);

			ServiceHolder.CommonActionService.ProcessMultiIntAction(ContextHolder.GetCurrentUserContext(), entityArray, userLevel);

			return new EmptyResult();
		}

		public ActionResult GetWizardPropertyGridData(string EditorId, string ComponentId, string ButtonName)
		{
			ContextProviderNodeModel contextProviderNodeModel = new ContextProviderNodeModel();
			// TempData entries are dropped after being read, so the model is stored again straight
			// away to keep it available for the next wizard step.
			contextProviderNodeModel = (ContextProviderNodeModel)TempData[ComponentId];
			TempData[ComponentId] = contextProviderNodeModel;
			TempData["EditorID"] = EditorId;
			string tempID = string.Empty;
			//Control number
			int num = Convert.ToInt16(TempData[EditorId]);
			if (ButtonName.Equals("Next"))
			{
				if (num >= 0)
				{
					// Moving forward builds an id from the next step, for example num 2 with
					// EditorId "ed" gives "3_ed" and stores 3.
					tempID = Convert.ToString(num + 1) + "_" + EditorId;
					TempData[EditorId] = num + 1;
				}
			}
			if (ButtonName.Equals("Prev"))
			{
				if (num >= 0)
				{
					// Moving back from num 2 gives "1_ed" and stores 1; from num 0 the id becomes
					// "-1_ed" while the stored counter stays clamped at 0.
					tempID = Convert.ToString(Convert.ToInt16(TempData[EditorId]) - 1) + "_" + EditorId;
					if (num >= 1)
						TempData[EditorId] = num - 1;
					else
						TempData[EditorId] = 0;
				}
			}

			ViewBag.IsMobileRequest = isMobileRequest;

			return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", contextProviderNodeModel);
		}

		public string GetWizardPropertyGridNodeNumber(string EditorId)
		{
			// Reading the counter would end its TempData lifetime, so it is written back as a
			// string; Convert.ToInt16 in GetWizardPropertyGridData still parses that string.
			string EditorID = Convert.ToString(TempData[EditorId]);
			TempData[EditorId] = EditorID;
			return EditorID;
		}

		public ActionResult AddEditDimension(string componentId, string editorId, string height)
		{
			// Without an editor id there is no snapshot to load, so an empty response is returned.
			if (editorId == null)
				return Content("");

			AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
			ContextProviderNode node = ServiceHolder.ContextProviderService.GetSnapshot(userContext, editorId);
			ContextProviderNodeModel contextProviderNodeModel = new ContextProviderNodeModel();
			contextProviderNodeModel.EditingContextID = editorId;
			contextProviderNodeModel.ContextProviderNode = node;

			ViewBag.ComponentId = componentId;
			// A null height converts to 0; the parse follows the server culture, so the decimal
			// separator must match it.
			ViewBag.Height = Convert.ToDouble(height);

			return PartialView("~/Views/Action/AddAndEditDimensionHandler.cshtml", contextProviderNodeModel);
		}

		public ActionResult SystemInformation()
		{
			SystemInformationPart sysInfoPart = new SystemInformationPart();

			// The part is wrapped with the current user context so the popup view can render
			// information for that user.
			var model = new TypedSilverlightComponentModel<SystemInformationPart>(sysInfoPart)
			{
				UserContext = ContextHolder.GetCurrentUserContext()
			};

			ViewBag.IsSystemInformationPopup = true;

			return PartialView("~/Areas/HtmlPage/Views/Page/SystemInformationPartView.cshtml", model);
		}

		public ActionResult ImportFile(string controlInstanceId)
		{
			// The uploader sends the file name in the "qqfile" value and the raw file bytes as the
			// request body.
			if (Request["qqfile"] == null || Request.InputStream == null)
				throw new Exception("No file to upload");

			// The model must have been cached under this control instance id beforehand; any other
			// model type yields an empty response.
			var importEntitiesActionModel = ControlDataCache.GetControlData(controlInstanceId).Model as ImportEntitiesActionModel;

			if(importEntitiesActionModel == null)
			{
				return Content("");
			}

			byte[] fileData;
			using (var fileMemoryStream = new MemoryStream())
			{
				Request.InputStream.CopyTo(fileMemoryStream);
				fileData = fileMemoryStream.ToArray();
			}

			var filenameOriginal = Request["qqfile"];

			// Files accumulate on the cached model, so several uploads can precede one import
			// call.
			importEntitiesActionModel.filesToImport.Add(new FileData(filenameOriginal, fileData));

			// Echoes the instance id so the client can tie the finished upload to its control.
			return Content(controlInstanceId);
		}

		public ActionResult UploadImportedFile(string controlInstanceId, string selectedOption)
		{
			var importEntitiesActionModel = ControlDataCache.GetControlData(controlInstanceId).Model as ImportEntitiesActionModel;

			if(importEntitiesActionModel == null)
			{
				return Content("");
			}

            // Any option text other than the two matched below, including null, keeps the default
            // of rebuilding missing folder hierarchy.
            ImportOptions importOption = ImportOptions.FolderHierarchyForMissingFolder;

            if(selectedOption == "Import all here (No Folder Hierarchy will be created)")
                importOption = ImportOptions.IgnoreFolders;
            else if(selectedOption == "Import any with Parent Folder Missing as Root Folder")
            {
                importOption = ImportOptions.RootFolderForMissingFolder;
            }

            // All accumulated files are imported together into the folder held by the cached
            // action model.
            ImportResult result = ServiceHolder.ImportExportService.Import(ContextHolder.GetCurrentUserContext(), importEntitiesActionModel.filesToImport.ToArray(), importEntitiesActionModel.ExecuteActionModel.FolderId, importOption);

			return Json(result);
		}

		public void ClearServerImportEntitiesActionData(string controlInstanceId)
		{
			// Discards the cached model and its collected file bytes once the import dialog is
			// finished.
			ControlDataCache.Remove(controlInstanceId);
		}

		public ActionResult LoadGradientPanelExampleGradients(string parentInstanceId, string instanceId)
		{
			GradientDialogModel model = new GradientDialogModel(instanceId, parentInstanceId);

			return PartialView("~/Views/Action/PropertyGrid/GradientDialogView.cshtml", model);
		}

		public JsonResult LoadThemeDataInJS()
		{
			string currentTheme =  string.Empty;
			// The current theme name comes back through the ref argument; only the returned theme
			// data is used here.
			ThemeData themeResult = ServerCache.GetUserThemeData(ref currentTheme);

			ThemeDataForJs themeObj = new ThemeDataForJs();
			themeObj.ThemeGradients = themeResult.Gradients;
			themeObj.ThemeColors = themeResult.Colors;
			themeObj.ThemeBrushes = themeResult.Brushes;


			// Json without AllowGet refuses GET requests, so the client has to POST to this
			// action.
			return Json(themeObj);
		}

		public ActionResult LoadBrushTree(string filter)
		{
			var root = new ThemeNodeModel("Root");

			string currentTheme = string.Empty;
			ThemeData themeResult = ServerCache.GetUserThemeData(ref currentTheme);

			// Each result pairs a category group with one of its per-control subgroups, so a
			// category with controls A and B yields two entries.
			var brushes = from themeBrush in themeResult.Brushes
						  group themeBrush by themeBrush.Category into level1
						  from level2 in
							  (from themeBrush in level1 group themeBrush by themeBrush.Control)
						  select new { level1, level2 };

			if (string.IsNullOrWhiteSpace(filter))
			{
				// A blank filter becomes "", which only matches brushes whose category converts to
				// an empty string.
				filter = "";
			}

			// Filtering on one category and regrouping by its key leaves at most one group,
			// holding that category's control subgroups.
			var brushGroups = brushes.Where(a => Convert.ToString(a.level1.Key) == Convert.ToString(filter))
									 .GroupBy(a => a.level1.Key, a => a.level2);


			foreach (var b in brushGroups)
			{
				// A dotted category becomes nested nodes, for example "Buttons.Primary" builds
				// Root > Buttons > Primary, reusing any node already present.
				string[] nodes = b.Key.Split('.');

				ThemeNodeModel parent = root;
				foreach (string id in nodes)
				{
					// Get ID of the "display name" node if it exists...
					var displayNameNode = parent.GetChildren(id);

					if (displayNameNode == null)
					{
						displayNameNode = new CategoryTreeNodeModel(id);
						parent.AddChildren(displayNameNode);
					}
					parent = displayNameNode;
				}

				foreach (var g in b)
				{
					// One leaf per control is hung under the deepest category node, carrying the
					// full category key alongside the control name.
					var n = new ControlTreeNodeModel(g.Key, b.Key);
					parent.AddChildren(n);
				}
			}

			return PartialView("~/Views/Action/PropertyGrid/BrushTree.cshtml", root);
		}

		public ImageResult LoadImageControlImage(string id)
		{
			var imageData = ImagesCache.GetValue(id);
			// The stream stays open because an image loaded with Image.FromStream needs its source
			// stream for as long as it is used.
			var stream = new MemoryStream(imageData);
			var img = Image.FromStream(stream);
			// The cached bytes are removed once decoded, so each image id is served by this action
			// only once.
			ImagesCache.RemoveImage(id);
			return new ImageResult(img, img.Width, img.Height);
		}
	}
}
