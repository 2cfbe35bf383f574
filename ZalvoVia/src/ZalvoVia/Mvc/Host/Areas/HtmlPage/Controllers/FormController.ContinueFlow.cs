/*
 * Serves the HTML form surface: it resumes or continues a flow, saves single editor values, and
 * takes file uploads. FillAssignment and ContinueFlow both end in DisplayFlowInstruction, which
 * wraps a flow instruction in a FormSurfaceModel and renders the shared form surface partial view.
 * ContinueFlow needs a BaseFormRunSurface already cached in UserDataCache under the flow tracking
 * id and form id, and it returns null without one. Editor actions send a value to a dynamic
 * editing context when the context id starts with "DynamicContextID_"; otherwise they send it to
 * the context provider service. The path is joined with "|~|" on the way in and split again in
 * SetDynamicContextValue. Upload actions read the request into a byte array, then either keep it
 * in session through FileHolder or send it back as base64.
 */
using TorveNor.Data.DataTypes;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ContextData;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Model_Binders;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using TorveNor.Data.ORMapper;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
	public partial class FormController : System.Web.Mvc.Controller
	{
        //This method is used for the resume flow where suggest form in session can direct to this method.
        public ActionResult FillAssignment(string sessionFormData, string instanceID)
        {
            var serializer = new JavaScriptSerializer();
            SuggestNextFormInSessionInstruction suggestedform = new SuggestNextFormInSessionInstruction();
            // The instance created above is replaced by the result of Deserialize, so the null
            // check below tests the deserialized value.
            suggestedform = serializer.Deserialize<SuggestNextFormInSessionInstruction>(sessionFormData);
            NextFormInSessionInstruction newform = new NextFormInSessionInstruction();
            if (suggestedform != null)
            {
                var instruction = suggestedform;
                // The saved form data is read with the same flow and step tracking ids as the
                // suggested instruction, so the resumed form shows the values stored for that
                // step.
                var formData = ServiceHolder.FormService.GetFormData(ContextHolder.GetCurrentUserContext(), instruction.FlowTrackingId, instruction.StepTrackingId);
                // Every size and position setting is copied by hand from the suggest instruction
                // to the next-form instruction. A setting added to the suggest instruction is lost
                // on resume unless it is also copied here.
                newform.FlowTrackingId = instruction.FlowTrackingId;
                newform.StepTrackingId = instruction.StepTrackingId;
                newform.FormID = instruction.FormID;
                newform.SubDialogHeight = instruction.SubDialogHeight;
                newform.SubDialogWidth = instruction.SubDialogWidth;
                newform.SubDialogPositionType = instruction.SubDialogPositionType;
                newform.SizeTypeInSubDialog = instruction.SizeTypeInSubDialog;
                newform.SizeTypeInOwnWindow = instruction.SizeTypeInOwnWindow;
                newform.OwnWindowHeight = instruction.OwnWindowHeight;
                newform.OwnWindowWidth = instruction.OwnWindowWidth;
                newform.DoNotAllowResize = instruction.DoNotAllowResize;
                newform.SubDialogSetSizeOnlyIfNotSpecified = instruction.SubDialogSetSizeOnlyIfNotSpecified;
                newform.FormData = formData;
                return DisplayFlowInstruction(newform, instanceID);
            }
            else
            {
                // No instruction could be built, so the action returns no result.
                return null;
            }
        }

    	[HttpPost]
		public ActionResult ContinueFlow(FormCollection data)
		{
			//fetch the base form run surface id from the dictionary
			string formFrameId = data["_formId"];
			// These hidden fields come back with every post of the form. The flow tracking id and
			// the form id together make the cache key for the run surface.
			string flowTrackingId = data["_flowTrackingId"];
			string instanceid = data["_instanceId"];

			BaseFormRunSurface baseForm = null;
			if (Host.Helpers.UserDataCache.ContainsKey(flowTrackingId, formFrameId, "BaseFormRunSurface"))
            {
				baseForm = Host.Helpers.UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formFrameId, "BaseFormRunSurface");

                // A form that was already submitted just shows its stored submit instruction
                // again, and no outcome path is selected.
                if (baseForm.IsFormSumbit)
                {
                    return DisplayFlowInstruction(baseForm.SubmitInstruction,instanceid);
                }
                else
                {
                    var path = data["_outcomePath"];
                    // The posted collection is attached before SelectPath so that path selection
                    // sees the values that were just entered. IsContinueFlow is set after it and
                    // before serialization, so the issues sent back carry that flag.
                    baseForm.FormIssues.IsFromStartUp = false;
                    baseForm.FormCollection = data;
                    baseForm.SelectPath(path, true);
                    baseForm.FormIssues.IsContinueFlow = true;
                    var serializer = new JavaScriptSerializer();
                    var serializedResult = serializer.Serialize(baseForm.FormIssues);
                    // The reply is a script that calls the client handler and passes the
                    // serialized FormIssues as a JSON literal argument.
                    return JavaScript("Decisions.BaseFormRunSurface.HandleCheckRulesToBeRunResult(" + serializedResult + ")");
                }
            }
            // If no run surface is cached for this flow and form, nothing is returned.
            return null;
		}
		#region Form Input Controllers
		/// <summary>
		/// This controller submits the list editor value at the specified context as a DataPair instead of a direct value
		/// </summary>
		/// <param name="editingContext"></param>
		/// <param name="path"></param>
		/// <param name="selectedElements"></param>
		/// <returns></returns>
		public ActionResult SubmitCheckListEditorValue(string editingContext, string[] path, string[] selectedElements)
		{
			var res = new DataPair();
			res.Name = "value";
			// A null selection is stored as an empty array, so the value sent on is never null.
			res.OutputValue = selectedElements ?? new string[] {};
			// IndexOf returning 0 means the id begins with the prefix. The path array is joined
			// with "|~|" because SetDynamicContextValue takes one string and splits it again,
			// dropping empty segments.
			if(editingContext.IndexOf("DynamicContextID_",StringComparison.InvariantCulture) == 0)
			{
				return this.SetDynamicContextValue(editingContext, string.Join("|~|", path), res);
			}
			ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(), editingContext, path, res);
			return Content("");
		}

		/// <summary>
		/// This will submit the value of a digit editor as a DataPair and attempt to convert it into it's numeric type
		/// </summary>
		/// <param name="path"></param>
		/// <param name="value"></param>
		/// <param name="type"></param>
		/// <param name="editingContext"></param>
		/// <returns></returns>
		public ActionResult SubmitDigitsEditorValue(string editingContext, string[] path, string value, NumericEditorType type)
		{
			object val;
			// The client gets the text "true" when the value parsed and was stored. An unparseable
			// value stores nothing and returns "false".
			if(TryParseNumericType(type, value, out val))
			{
				var res = new DataPair { Name = "value", OutputValue = val };
				if(editingContext.IndexOf("DynamicContextID_",StringComparison.InvariantCulture) == 0)
				{
					return this.SetDynamicContextValue(editingContext, string.Join("|~|", path), res);
				}
				ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(), editingContext, path, res);
				return Content("true");
			}
			return Content("false");
		}

		/// <summary>
		/// Each case calls the TryParse of its own type with the current culture and boxes the
		/// result into val. On failure val holds that type's zero and false is returned; for
		/// example, Byte with "300" gives (byte)0 and false. Any enum value without a case throws.
		/// </summary>
		public static bool TryParseNumericType(NumericEditorType type, string s, out object val)
		{
			switch(type)
			{
				case NumericEditorType.Byte:
					byte b;
					var reuslt = byte.TryParse(s, out b);
					val = b;
					return reuslt;
				case NumericEditorType.Int16:
					short i16;
					var reuslt2 = short.TryParse(s, out i16);
					val = i16;
					return reuslt2;
				case NumericEditorType.Int32:
					int i32;
					var reuslt3 = int.TryParse(s, out i32);
					val = i32;
					return reuslt3;
				case NumericEditorType.Int64:
					long i64;
					var reuslt4 = long.TryParse(s, out i64);
					val = i64;
					return reuslt4;
				case NumericEditorType.UInt16:
					ushort ui16;
					var reuslt5 = ushort.TryParse(s, out ui16);
					val = ui16;
					return reuslt5;
				case NumericEditorType.UInt32:
					uint ui32;
					var reuslt6 = uint.TryParse(s, out ui32);
					val = ui32;
					return reuslt6;
				case NumericEditorType.UInt64:
					ulong ui64;
					var reuslt7 = ulong.TryParse(s, out ui64);
					val = ui64;
					return reuslt7;
				case NumericEditorType.Single:
					float s3;
					var reuslt8 = float.TryParse(s, out s3);
					val = s3;
					return reuslt8;
				case NumericEditorType.Double:
					double s6;
					var reuslt9 = double.TryParse(s, out s6);
					val = s6;
					return reuslt9;
				case NumericEditorType.Decimal:
					decimal s9;
					var reuslt10 = decimal.TryParse(s, out s9);
					val = s9;
					return reuslt10;
				default:
					throw new Exception("Unknown numeric type encountered: " + type);
			}
		}
		public void EditCompleteDynamicContextValue(string dynamicEditingContextID)
		{
			// A blank id is ignored, so the edit is neither completed nor cancelled.
			if (!string.IsNullOrWhiteSpace(dynamicEditingContextID))
			{
				DynamicObjectContextProvider.EditComplete(dynamicEditingContextID, EditCompleteType.Ok);
			}
		}
		public void CancelDynamicContextValue(string dynamicEditingContextID)
		{
			if (!string.IsNullOrWhiteSpace(dynamicEditingContextID))
			{
				DynamicObjectContextProvider.EditComplete(dynamicEditingContextID, EditCompleteType.Cancel);
			}
		}

		public ActionResult SetDynamicContextValue(string dynamicEditingContextID, string path, [ModelBinder(typeof(DataPairParameterModelBinder))] DataPair value)
		{
			// Only a DataPair named "value" is accepted, which is the name the two submit actions
			// above give it. For example, a path of "a|~|b" becomes ["a","b"] before the value is
			// set.
			if (value == null || value.Name != "value") throw new InvalidOperationException("Invalid data pair name.");
			if (!string.IsNullOrWhiteSpace(dynamicEditingContextID))
			{
				DynamicObjectContextProvider.SetValue(dynamicEditingContextID, path.Split(new[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries), value.OutputValue);
			}
			// The reply is the validation snapshot for the whole context, because the path passed
			// is null. When the id is blank, nothing is set and the snapshot data is null.
			return this.GetPartialSnapshot(dynamicEditingContextID, null);
		}

		public void RemoveValue(string editingContext, string[] path, int index)
		{
			DynamicObjectContextProvider.RemoveValue(editingContext, path, index);
		}

		public JsonResult MoveValueUp(string editingContext, string[] path, int index)
		{
			// The provider's result is sent back unchanged as JSON, and GET requests are allowed.
			return this.Json(DynamicObjectContextProvider.MoveValueUp(editingContext, path, index), JsonRequestBehavior.AllowGet);
		}

		public JsonResult MoveValueDown(string editingContext, string[] path, int index)
		{
			return this.Json(DynamicObjectContextProvider.MoveValueDown(editingContext, path, index), JsonRequestBehavior.AllowGet);
		}

		public JsonResult GetPartialSnapshot(string dynamicEditingContextID, string[] path)
		{
			TorveNor.ValidationIssue[] validationIssues = null;
			if (!string.IsNullOrWhiteSpace(dynamicEditingContextID))
			{
				// Validation issues are looked up only for a non-blank context id; otherwise the
				// JSON data is null.
				validationIssues = DynamicObjectContextProvider.GetValidationIssues(dynamicEditingContextID, path);
			}
			return new JsonResult { Data = validationIssues, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
		}

		#endregion
		#region Server Event Handling

		public ActionResult DisplayFlowInstruction(FlowExecutionStateInstruction instruction, string instanceID,bool isFormHosted = true)
		{

            FormSurfaceModel model = new FormSurfaceModel();
            model.FlowTrackingId = instruction.FlowTrackingId;
			//if the flow state instruction is not a form state instruction it may not have such field sot assign to string.empty
			// for home page, since flow instruction will never be initialized, assigned an empty string. HP cannot be loaded using step tracking id
			model.FlowStepTrackingId = (instruction is BaseFormInSessionInstruction) ?((BaseFormInSessionInstruction)instruction).StepTrackingId : string.Empty;
			
            model.Instruction = instruction;
            model.IsFormHosted = isFormHosted;
			ViewBag.IsMobileRequest = isMobileRequest;
            model.InstanceID = instanceID;
            return PartialView(@"~/Areas/HtmlPage/Views/Form/FormSurfaceView.cshtml",model);
		}

		#endregion

		#region Raconteur stuff

		public ActionResult UploadFile(string actionUniqueId)
		{
			// There are two upload shapes. When no qqfile parameter is present, the file comes
			// from the first multipart file and its name is cut to the file name alone. Otherwise
			// the raw request body is the file and qqfile holds its name.
			if (string.IsNullOrEmpty(Request["qqfile"])) // Workaround for IE
			{
				// IE
				HttpPostedFileBase file = Request.Files[0];
				MemoryStream ms = new MemoryStream();
				file.InputStream.CopyTo(ms);
				var bytes = ms.ToArray();
                // FileHolder gives back the session id that the client later passes to
                // DisposeUploadedData. The size returned is the byte count.
                var guid = FileHolder.StorInSession(new FileData(Path.GetFileName(file.FileName), bytes),"");
				return new JsonResult { Data = new { id = guid, size = bytes.Length }, ContentType = "text/html" };
			}

			// Workaround for FF
			if (Request["qqfile"] == null || Request.InputStream == null)
				throw new Exception("No file to upload");

			byte[] bytes2;
			using (var ms = new MemoryStream())
			{
				Request.InputStream.CopyTo(ms);
				bytes2 = ms.ToArray();
			}
			var guid2 = FileHolder.StorInSession(new FileData(Request["qqfile"], bytes2),"");
			return new JsonResult { Data = new { id = guid2, size = bytes2.Length } };
		}
		public ActionResult UploadFileAndReturnResult(string actionUniqueId)
		{
			// Unlike UploadFile, this action accepts only the raw-body form, with the name in
			// qqfile.
			if (Request["qqfile"] == null || Request.InputStream == null)
				throw new Exception("No file to upload");

			byte[] bytes;
			using (var ms = new MemoryStream())
			{
				Request.InputStream.CopyTo(ms);
				bytes = ms.ToArray();
			}
			// The file goes back inline as base64, which is about a third larger than the file; a
			// 3 MB file becomes a 4 MB string. MaxJsonLength is raised to Int32.MaxValue so large
			// files still serialize.
			string base64filestring = System.Convert.ToBase64String(bytes, 0, bytes.Length);
			// The JSON list holds three entries in this order: file name, base64 content, and byte
			// length as text.
			List<string> data = new List<string>() { Request["qqfile"], base64filestring, Convert.ToString(bytes.Length) };
			return new JsonResult { Data = data, MaxJsonLength = Int32.MaxValue, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
		}

		public void DisposeUploadedData(string fileIds)
		{
			// Ids are separated by '#'. Empty segments from leading, trailing or doubled
			// separators are skipped, so "a##b#" removes only a and b.
			var files = fileIds.Split('#');
			if (files.Any())
			{
				foreach (var fileId in files)
				{
					if (String.IsNullOrEmpty(fileId))
					{
						continue;
					}
					FileHolder.RemoveFromSession(fileId);
				}
			}
		}

	    #endregion
	}
}
