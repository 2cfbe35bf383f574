using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.SessionState;
using TorveNor;
using TorveNor.Design;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using TorveNor.Design.Flow.Service.Execution;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.Design.Flow;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Form;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
	public partial class FormController : Controller
	{
		public const string GO_BACK_PATH = "GO_TO_PRIOR_STEP";
		public const string Parameter_FolderId = "FolderId";
		public const string Parameter_PageName = "PageName";

		public ActionResult ExecuteRunFlowAction(Dictionary<string,object> parameters, string instanceID)
		{
			try
			{
				if (parameters == null)
					throw new InvalidOperationException("No parameters supplied.");

				////get the parameters from the cache
				if (!parameters.ContainsKey(Parameter_FolderId))
					parameters.Add(Parameter_FolderId, UserSpecificCache.GetValue("CURRENT_FOLDERID"));
				if (!parameters.ContainsKey(Parameter_PageName))
					parameters.Add(Parameter_PageName, UserSpecificCache.GetValue("CURRENT_PAGENAME"));

				FlowExecutionServiceClient service = ServiceHolder.FlowExecutionService;
				AbstractUserContext context = ContextHolder.GetCurrentUserContext();
				// check for a direct flowInstance Runner
				if (parameters.ContainsKey("flowInputId"))
				{
					var flowInstanceId = (string)parameters["flowInputId"];
					FlowExecutionStateInstruction oneInstance = service.StartFlowFromStoredData(context, flowInstanceId);
					return OnReceiveResult(oneInstance, instanceID);
				}// check for flowId
				if (parameters.ContainsKey("flowId"))
				{
					var flowid = (string)parameters["flowId"];
					//get inputs
					FlowExecutionServiceClient s = ServiceHolder.FlowExecutionService;
					DataDescription[] inputs = s.GetFlowInputs(context, flowid);
					//check if flow requires inputs
					if (ArrayUtilities.IsEmpty(inputs)) // no inputs
					{
						FlowExecutionStateInstruction result;
						if (parameters.ContainsKey("flowTrackingId"))
						{
							string flowTrackingId = (string)parameters["flowTrackingId"];
							result = service.StartFlowWithTrackingId(context, flowid, flowTrackingId); // start flow with specified tracking id
						}
						else result = service.StartFlow(context, flowid); // start the flow with out inputs
						return OnReceiveResult(result, instanceID);
					}
					// now the flow requires inputs
					// check for a 'InputsFromParameters' flag
					if (parameters.ContainsKey("InputsFromParameters"))
					{
						DataPair[] pairs = GetInputsFromParameters(inputs, parameters);
						FlowExecutionStateInstruction result;
						if (parameters.ContainsKey("flowTrackingId"))
						{
							string flowTrackingId = (string)parameters["flowTrackingId"];
							result = service.StartFlowWithDataAndTrackingId(context, flowid, pairs, flowTrackingId); // start flow with specified tracking id
						}
						else result = service.StartFlowWithData(context, flowid, pairs); // start the flow with inputs extracted from parameters
						return OnReceiveResult(result, instanceID);
					}
					// Unlike the InputsFromParameters branch, flowData never uses flowTrackingId
					// even when one is supplied.
					if (parameters.ContainsKey("flowData"))
					{
						var pairs = parameters["flowData"] as DataPair[];
						if (pairs == null) throw new Exception("Flow Data has not been specified");
						var result = service.StartFlowWithData(context, flowid, pairs);// start directly.
						return OnReceiveResult(result, instanceID);
					}
					// Positional data is used only when it is a DataPair array whose length equals
					// the flow's input count; a mismatched length falls through to the folderId
					// check and then to the edit form.
					if (parameters.ContainsKey("positionalData") && parameters["positionalData"] is DataPair[] && ((DataPair[])parameters["positionalData"]).Length == inputs.Length)
					{
						var pairs = parameters["positionalData"] as DataPair[];
						var result = service.StartFlowWithPositionalData(context, flowid, pairs);// start directly.
						return OnReceiveResult(result, instanceID);
					}
					// A folderId is passed straight in only when the flow has exactly one non-list
					// input whose native type is string; any other shape falls through to the
					// input edit form.
					if (parameters.ContainsKey("folderId") // if a "folder" parameter is given
						&& inputs.Length == 1 // AND there is only one start input
						&& inputs[0] != null && !inputs[0].IsList // and that input is not a list
						&& inputs[0].Type is DecisionsNativeType  // and that type is native
						&& ((DecisionsNativeType)inputs[0].Type).ToNativeType() == typeof(string)) // AND the type is a string
					{
						var folderPairs = new[] { new DataPair() { Name = inputs[0].Name, OutputValue = parameters["folderId"] } };
						var result = service.StartFlowWithData(context, flowid, folderPairs);// start directly.
						return OnReceiveResult(result, instanceID);
					}
                    //// see if we can conjure up an edit form in the mvc host.
                    var registeredContext = service.RegisterContextProviderForInputs(context, flowid);
					ElementRegistration er = ServiceHolder.ConfigurationStorageService.GetByID(context, flowid);
					// Thrown after the context provider is already registered; the outer catch
					// rethrows it to the caller.
					if (er == null) throw new Exception(String.Format("flowId = '{0}' does not exist", flowid));
					EditFlowInputModel model = new EditFlowInputModel();
					var runVerb = "Run";
					model.AllowSaving = true;
					model.FlowId = flowid;
					model.FolderId = er.EntityFolderID;
					model.SaveAndRunButtonContent = "Save & " + runVerb;
					model.RunButtonContent = runVerb;
					model.EditingContext = registeredContext;
					model.Parameters = parameters;
					model.TopFlowInstanceID = instanceID;
					return PartialView("~/Areas/HtmlPage/Views/Form/EditFlowInputDialogView.cshtml", model);
				}
				if (parameters.ContainsKey("formInstruction")) // restart a form in the flow
				{
					var formInstruction = (BaseFormInSessionInstruction)parameters["formInstruction"];
					DataPair[] formData = null;
					// Form data lookup failures are ignored so the form can still be restored,
					// with FormData left null.
					try
					{
						formData = ServiceHolder.FormService.GetFormData(context, formInstruction.FlowTrackingId, formInstruction.StepTrackingId); // try to retrieve the form data.
					}
					catch
					{ }
					var instruction = new NextFormInSessionInstruction();
					instruction.FlowTrackingId = formInstruction.FlowTrackingId;
					instruction.StepTrackingId = formInstruction.StepTrackingId;
					instruction.FormID = formInstruction.FormID;
					instruction.FormData = formData;

					instruction.OwnWindowSetSizeOnlyIfNotSpecified = formInstruction.OwnWindowSetSizeOnlyIfNotSpecified;
					instruction.SizeTypeInOwnWindow = formInstruction.SizeTypeInOwnWindow;
					instruction.OwnWindowWidth = formInstruction.OwnWindowWidth;
					instruction.OwnWindowHeight = formInstruction.OwnWindowHeight;
					instruction.FormTitle = formInstruction.FormTitle;
					instruction.OverrideFormTitle = formInstruction.OverrideFormTitle;

					instruction.SubDialogSetSizeOnlyIfNotSpecified = formInstruction.SubDialogSetSizeOnlyIfNotSpecified;
					instruction.SizeTypeInSubDialog = formInstruction.SizeTypeInSubDialog;
					instruction.SubDialogWidth = formInstruction.SubDialogWidth;
					instruction.SubDialogHeight = formInstruction.SubDialogHeight;

					return OnReceiveResult(instruction, instanceID);
				}

				if (parameters.ContainsKey("flowInstruction"))
				{ // show the result of a flow
					var instruction = (FlowExecutionStateInstruction)parameters["flowInstruction"];
					return OnReceiveResult(instruction, instanceID);
				}
				if (parameters.ContainsKey("flowTrackingId") && (parameters.ContainsKey("stepTrackingId") || parameters.ContainsKey("restart"))) // restart at a specific location?
				{
					string flowTrackingId = (string)parameters["flowTrackingId"];
					// A missing stepTrackingId becomes an empty string rather than null, so only
					// the "restart" key can trigger this branch without a step.
					string stepTrackingId = parameters.ContainsKey("stepTrackingId") ? (string)parameters["stepTrackingId"] : string.Empty; // may be null.  Restart at current step if null
					var instruction = service.RestartAtStep(context, flowTrackingId, stepTrackingId);
					if (instruction == null)
					{
						return null;
					}
					return OnReceiveResult(instruction, instanceID);
				}
				// Reached only when flowTrackingId comes with neither stepTrackingId nor restart;
				// the flow resumes at its current instruction.
				if (parameters.ContainsKey("flowTrackingId")) // restart at current?
				{
					string trackingId = (string)parameters["flowTrackingId"];
					var instruction = ServiceHolder.FormService.GetCurrentInstructions(context, trackingId);
					if (instruction == null)
					{
						return null;
					}
					return OnReceiveResult(instruction, instanceID);
				}
				// Every failure in this method, including this one and any exception from the
				// services or casts above, is rethrown by the catch below, so callers get an
				// error rather than a null result.
				throw new InvalidOperationException("Unknown parameters sent to host.");
			}
			catch(Exception)
			{
				throw;
			}
		}

		private DataPair[] GetInputsFromParameters(DataDescription[] flowInputs, Dictionary<string, object> parameters)
		{
			List<DataPair> pairs = new List<DataPair>();
			foreach (DataDescription input in flowInputs)
			{
				// A required input with no parameter fails here; an optional one that is absent is
				// passed as null.
				if (!input.CanBeNull && !parameters.ContainsKey(input.Name)) throw new Exception(String.Format("input '{0}' is required and was not passed in", input.Name));
				DecisionsNativeType nativeType = input.Type as DecisionsNativeType;
				// Only native types can be built from the string parameters, so any complex input
				// type stops the whole start.
				if (nativeType == null) throw new Exception(String.Format("input from parameters must be a simple type input. Input Type = '{0}'", input.Type.Name));
				Type t = nativeType.ToNativeType();
				// The cast throws if a parameter value is not a string. For example "42" for an
				// Int32 input becomes 42 through Convert.ChangeType, an empty value for an optional
				// non-string input becomes null, and text that cannot be converted throws.
				string s = parameters.ContainsKey(input.Name) ? (string)parameters[input.Name] : null; //currently, all parameters are strings
				object value = (s == null || (s.Length == 0 && t != typeof(string) && input.CanBeNull)) ? null : Convert.ChangeType(s, t);
				pairs.Add(new DataPair() { Name = input.Name, OutputValue = value });
			}
			return pairs.ToArray();
		}

		/// <summary>
		/// Results from ExecuteRunFlowAction and ConfirmFlowInputs are shown with false for the
		/// last DisplayFlowInstruction argument, while the Execute…Action entry points pass true.
		/// </summary>
		private ActionResult OnReceiveResult(FlowExecutionStateInstruction result, string instanceID)
		{
			return DisplayFlowInstruction(result, instanceID, false);
		}

		/// <summary>
		/// Restarts a flow with attached data
		/// </summary>
		/// <param name="flowId">The flow id to start</param>
		/// <param name="contextId">The session key that holds the context data</param>
		/// <param name="parameter_FlowTrackingId">The flow tracking id</param>
		/// <returns>The next form or error</returns>
		public ActionResult ConfirmFlowInputs(string flowId, string contextId, string parameter_FlowTrackingId, string instanceID)
		{
			FlowExecutionServiceClient service = ServiceHolder.FlowExecutionService;
			AbstractUserContext context = ContextHolder.GetCurrentUserContext();
			FlowExecutionStateInstruction result;
			// A blank or whitespace tracking id is treated the same as none.
			if (!String.IsNullOrWhiteSpace(parameter_FlowTrackingId)) result = service.StartFlowWithEditingDataAndTrackingId(context, flowId, contextId, parameter_FlowTrackingId);
			else result = service.StartFlowWithEditingData(context, flowId, contextId);
			return this.OnReceiveResult(result, instanceID);
		}

		/// <summary>
		/// Gets the folders and flows from the specified folder
		/// </summary>
		/// <param name="folderId">the parent folder's id</param>
		/// <param name="folderFromValue">"0" to get the element registrations from disk</param>
		/// <returns>The array of folders and elements that make up the specified folder</returns>
		public JsonResult GetItemsFromFolder(String folderId, String currentFolderId, bool isRoot, String folderFromValue, bool isParentLink)
		{
			ConfigurationStorageServiceClient csService = ServiceHolder.ConfigurationStorageService;
			var fService = ServiceHolder.FolderService;

			IntersectFilter filter = new IntersectFilter() 
			{ 	FilterList = new BaseElementRegistrationFilter[] 
				{ new ElementTypeFilter() { Attributes = new [] { ElementType.Flow } } } 
			};

			ElementType[] types = { ElementType.Flow };
			GetElementRegistrationFrom folderFrom = GetElementRegistrationFrom.Memory;

			// Only the exact string "0" reads registrations from disk; any other value, including
			// null, reads from memory.
			if (folderFromValue == "0")
			{
				folderFrom = GetElementRegistrationFrom.Disk;
			}

			TorveNor.Design.DesignerSettings designerSettings = ServerCache.GetDesignerSettings();
			var list = new List<IHtmlNodeModel>();
			
			//Adding current folder
			if (!String.IsNullOrWhiteSpace(currentFolderId) && isRoot == true && designerSettings.ShowCurrentFolderInPickers)
			{
				var currentFolder = fService.GetByID(ContextHolder.GetCurrentUserContext(), currentFolderId);
				if(currentFolder != null)
					list.Add(new ElementRegistrationFolderNodeModel(currentFolder.FolderID, "Current: " + currentFolder.EntityName, false, types, folderFrom, filter));
			}

			// Adding parent folder
			if (isParentLink && designerSettings.ShowParentFolderInPickers )
			{
				var folder = fService.GetByID(ContextHolder.GetCurrentUserContext(), folderId);
				if (folder != null)
				{
					if (!String.IsNullOrWhiteSpace(folder.EntityFolderID))
					{
						var parentFolder = fService.GetParentFolders(ContextHolder.GetCurrentUserContext(), folderId);
						// Only the first entry returned by GetParentFolders is used as the parent
						// link.
						if (!ArrayUtilities.IsEmpty(parentFolder) && parentFolder[0].ShowInTree) //the root folder is not shown so we can make assumptions here
							list.Add(new ElementRegistrationFolderNodeModel(parentFolder[0].FolderId, "Parent: " + parentFolder[0].FolderDisplayName, true, types, folderFrom, filter));
					}
					//if this is the systemroot, we still want to move backwards, so add in the systemroot node, but only if we're not in the root node.
					else
					{
						// A folder with no EntityFolderID gets a link to the root, identified by
						// an empty id and always read from memory.
						list.Add(new ElementRegistrationFolderNodeModel(String.Empty, "Parent: [root]", false, types, GetElementRegistrationFrom.Memory, filter));
					}
				}
			}

			//Get SubFolders
			TorveNor.ServiceLayer.Services.Folder.Folder[] subFolders = fService.GetSubFolders(ContextHolder.GetCurrentUserContext(), folderId);
			// Subfolders keep the service's order, while flows below are sorted by name, so
			// folders are listed before flows.
			list.AddRange(subFolders.Where(s => s.ShowInTree).Select(s => new ElementRegistrationFolderNodeModel(s.FolderID, s.EntityName, false, types, folderFrom, filter)).ToArray());

			//Get SubItems
			ElementRegistration[] reg = csService.FindConfigurationsInFolderByQuery(ContextHolder.GetCurrentUserContext(), folderId, filter);
			list.AddRange(reg.OrderBy(e => e.EntityName).Select(r => new ElementRegistrationNode(r.EntityName, r.ComponentRegistrationId)).ToArray());

			return Json(list);
		}


		/// <summary>
		/// Opens to start a flow in a new window.
		/// </summary>
		/// <param name="action">The action holding starting information.</param>
		/// <param name="flowId">The flow to start.</param>
		public ActionResult ExecuteOpenFlowInNewWindowAction(OpenFlowInNewWindowAction action, string flowId, string instanceID)
		{
			FlowExecutionServiceClient service = ServiceHolder.FlowExecutionService;
			FlowExecutionStateInstruction instruction = service.StartFlow(ContextHolder.GetCurrentUserContext(), flowId);

			return DisplayFlowInstruction(instruction, instanceID, true);
		}

		/// <summary>
		/// Opens to run a flow form.
		/// </summary>
		/// <param name="flowId">The flow to start.</param>
		public ActionResult ExecuteRunFlowWithFormAction(RunFlowWithFormAction action, string flowId, string instanceID)
		{
			RunFlowWithFormInstruction instruction =  action.Intruction;

			// The lock is taken before the form data is read, so it stays in place even if the
			// read below fails.
			if (!string.IsNullOrEmpty(instruction.FormForAssignmentId))
			{// the Form for assignment lock serves 2 purposes.   To ensure correct assignment for submissiion, and to lock it down, so that only the correct person can take up the form.
				ServiceHolder.FormService.LockAssignedForm(ContextHolder.GetCurrentUserContext(), instruction.FormForAssignmentId);
			}
			DataPair[] formData = null;
			try
			{
				formData = ServiceHolder.FormService.GetFormData(ContextHolder.GetCurrentUserContext(), instruction.FlowTrackingId, instruction.StepTrackingId); // try to retrieve the form data.
			}
			catch
			{
				// A configured MessageIfFormOrFlowIsNotCurrent turns a failed read into a null
				// result; without one the exception is rethrown.
				if (instruction != null && !String.IsNullOrWhiteSpace(instruction.MessageIfFormOrFlowIsNotCurrent))
				{
					return null;
				}
				else
				{
					throw;
				}
				
			}
			NextFormInSessionInstruction nextFormInstruction = new NextFormInSessionInstruction();
			nextFormInstruction.FlowTrackingId = instruction.FlowTrackingId;
			nextFormInstruction.StepTrackingId = instruction.StepTrackingId;
			nextFormInstruction.FormID = instruction.FormID;
			nextFormInstruction.FormData = formData;

			nextFormInstruction.OwnWindowSetSizeOnlyIfNotSpecified = instruction.OwnWindowSetSizeOnlyIfNotSpecified;
			nextFormInstruction.SizeTypeInOwnWindow = instruction.SizeTypeInOwnWindow;
			nextFormInstruction.OwnWindowWidth = instruction.OwnWindowWidth;
			nextFormInstruction.OwnWindowHeight = instruction.OwnWindowHeight;
			nextFormInstruction.FormTitle = instruction.FormTitle;
			nextFormInstruction.OverrideFormTitle = instruction.OverrideFormTitle;

			nextFormInstruction.SubDialogSetSizeOnlyIfNotSpecified = instruction.SubDialogSetSizeOnlyIfNotSpecified;
			nextFormInstruction.SizeTypeInSubDialog = instruction.SizeTypeInSubDialog;
			nextFormInstruction.SubDialogWidth = instruction.SubDialogWidth;
			nextFormInstruction.SubDialogHeight = instruction.SubDialogHeight;

			// DoNotAllowResize is copied here only; the formInstruction branch of
			// ExecuteRunFlowAction does not copy it.
			nextFormInstruction.DoNotAllowResize = instruction.DoNotAllowResize;

			return DisplayFlowInstruction(nextFormInstruction, instanceID, true);
		}

		/// <summary>
		/// Opens to start a flow with inputs from a parent folder.
		/// </summary>
		/// <param name="flowId">The flow to start.</param>
		/// <param name="dataPair">Action parameters.</param>
		public ActionResult ExecuteRunFolderFlowAction(string flowId, DataPair[] dataPair, string instanceID)
		{
			// A null array is treated as empty. The folder and page pairs are always added after
			// the caller's pairs, so positional starts see them last.
			List<DataPair> pairList = new List<DataPair>(dataPair ?? new DataPair[0]);
			//We need to pass the current folder and current pagename with this action.
			pairList.Add(new DataPair(Parameter_FolderId, UserSpecificCache.GetValue("CURRENT_FOLDERID")));
			pairList.Add(new DataPair(Parameter_PageName, UserSpecificCache.GetValue("CURRENT_PAGENAME")));

			FlowExecutionServiceClient service = ServiceHolder.FlowExecutionService;
			DataDescription[] inputs = service.GetFlowInputs(ContextHolder.GetCurrentUserContext(), flowId);

			// A flow with no inputs gets named data and a flow with inputs gets positional data,
			// so the order of pairList matters only in the second case.
			FlowExecutionStateInstruction instruction = ArrayUtilities.IsEmpty(inputs) ?
					service.StartFlowWithData(ContextHolder.GetCurrentUserContext(), flowId, pairList.ToArray()) :
					service.StartFlowWithPositionalData(ContextHolder.GetCurrentUserContext(), flowId, pairList.ToArray());

			return DisplayFlowInstruction(instruction, instanceID, true);
		}

		/// <summary>
		/// Opens to start a flow via an associated action.
		/// </summary>
		/// <param name="entityId">The action's id.</param>
		/// <param name="actionUniqueName">The unique name of the action.</param>
		public ActionResult ExecuteFlowFromInstructionAction(string entityId, string actionUniqueName, string instanceID)
		{
			FlowExecutionStateInstruction flowExecutionFromInstruction =
			ServiceHolder.CommonActionService.ProcessRunFlowFromInstructionAction(ContextHolder.GetCurrentUserContext(), actionUniqueName, entityId);
			return this.DisplayFlowInstruction(flowExecutionFromInstruction, instanceID, true);
		}
	}
}
