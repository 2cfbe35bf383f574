/*
 * Serves the HTML form runtime: it builds element-picker lists, validates masked text, stores tag
 * data for dynamic contexts, runs startup and event rules, renders property-grid partial views and
 * starts flows. Most handlers look up a BaseFormRunSurface in UserDataCache under the flow
 * tracking ID, the form ID and the key "BaseFormRunSurface", and return null when none is cached.
 * The picker is built in two steps: LoadElementRegistrationPickerItems fetches the top-level tree
 * items under the user's root folders, and GetChildItems walks them recursively, adding each
 * element to two '#'-joined strings. GetValidationsForAdvancedMaskedTextBox relies on
 * IsValueValidForMaskedText for its pattern checks.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Tagging;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using Welnotec.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers{
    public partial class FormController : Controller{

        /// <summary>
        /// Load ElementRegistration Picker Items
        /// </summary>
        /// <param name="editingContextId">Editing ContextId</param>
        /// <param name="path">The path.</param>
        public JsonResult LoadElementRegistrationPickerItems(string editingContextId,string path){
            // Receives only folder IDs, which are then passed as the root IDs to
            // GetElementsForTree.
            var nameAndIdOfElement = new List<string>();
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            
            // The path is comma-separated, so "a,b" becomes ["a","b"]; a null path throws
            // NullReferenceException here.
            string[] pathArray = path.Split(',');
            // Snapshot of the context node at that path in the editing context; its editor
            // configuration values supply the element types and filter used below.
            ContextProviderNode node = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editingContextId, pathArray);

            FolderServiceClient folderServiceClient = ServiceHolder.FolderService;
            Folder[] folders = folderServiceClient.GetMyRootFolders(userContext);
            foreach (var folder in folders){nameAndIdOfElement.Add(folder.FolderID);}
            
            var contextProviderNodeModel = new ContextProviderNodeModel(); 
            contextProviderNodeModel.EditingContextID = editingContextId;
            contextProviderNodeModel.ContextProviderNode = node;
            contextProviderNodeModel.Path = pathArray;

            ConfigurationStorageServiceClient storageServiceClient = ServiceHolder.ConfigurationStorageService;
			// Slot 0 must hold an ElementType[] and slot 1 an IntersectFilter; a different value
			// type throws InvalidCastException, and fewer than two values throws.
			var elementType = (ElementType[])contextProviderNodeModel.ContextProviderNode.EditorConfigurationValues[0].OutputValue;
			var intersectFilter = (IntersectFilter)contextProviderNodeModel.ContextProviderNode.EditorConfigurationValues[1].OutputValue;
            var treeItems = storageServiceClient.GetElementsForTree(userContext, nameAndIdOfElement.ToArray(),false, true,elementType,intersectFilter);
                        
            // Stays null when no element is found anywhere in the tree, so the JSON Data is null
            // in that case.
            string[] elementRegistrationPickerItems = null;
            if (treeItems.Length > 0){
                foreach (var treeItem in treeItems){
                    // The same accumulator is passed into each call and replaced by its return
                    // value, so names and IDs from every top-level item collect into one pair of
                    // strings.
                    elementRegistrationPickerItems = GetChildItems(treeItem, elementRegistrationPickerItems, editingContextId, path);
                }
            }
            // AllowGet lets this JSON be returned to GET requests.
            return new DecisionsJsonResult(){ Data = elementRegistrationPickerItems, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
        }


        /// <summary>
        /// Get ChildItems
        /// </summary>
        /// <param name="treeItem">Tree Item</param>
        /// <param name="elementRegistrationPickerItems">Element Registration Picker Items</param>
        /// <param name="editingContextId">EditingContext Id</param>
        /// <param name="path">Path</param>
        private string[] GetChildItems(ElementForTree treeItem, string[] elementRegistrationPickerItems, string editingContextId, string path){
            // Non-element items are expanded by fetching their sub-elements and recursing; only
            // element items add entries.
            if (!treeItem.IsElement){
                AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();

                // Repeats the caller's snapshot lookup, so every recursion level uses the same
                // element types and filter.
                string[] pathArray = path.Split(',');
                ContextProviderNode node = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editingContextId, pathArray);

                var contextProviderNodeModel = new ContextProviderNodeModel(); 
                contextProviderNodeModel.EditingContextID = editingContextId;
                contextProviderNodeModel.ContextProviderNode = node;
                contextProviderNodeModel.Path = pathArray;

                var elementType = (ElementType[])contextProviderNodeModel.ContextProviderNode.EditorConfigurationValues[0].OutputValue;
                var intersectFilter = (IntersectFilter)contextProviderNodeModel.ContextProviderNode.EditorConfigurationValues[1].OutputValue;

                // Fetches the direct children of this item by its ID.
                var treeItems = ServiceHolder.ConfigurationStorageService.GetSubElementsForTree(userContext, treeItem.Id, true, elementType, intersectFilter);
                foreach (var tree in treeItems){
                    elementRegistrationPickerItems = GetChildItems(tree, elementRegistrationPickerItems,editingContextId,path);
                }
            }
            else{
                if (elementRegistrationPickerItems == null){
                    // The first element creates a two-slot array: slot 0 collects names and slot 1
                    // collects IDs. Using += on a null slot yields just the appended value.
                    elementRegistrationPickerItems = new string[2]; elementRegistrationPickerItems[0] += treeItem.Name; elementRegistrationPickerItems[1] += treeItem.Id;
                }
                else{
                    // Later elements are added with a '#' separator, so elements A (ID 1) and B
                    // (ID 2) give ["A#B", "1#2"].
                    elementRegistrationPickerItems[0] += "#" + treeItem.Name; elementRegistrationPickerItems[1] += "#" + treeItem.Id;
                }
            }
            // After the first element, the same array instance is changed in place and passed up
            // through every level.
            return elementRegistrationPickerItems;
        }

        /// <summary>
        /// Get Validations For AdvancedMaskedTextBox
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="contentControl">The contentControl</param>
        public ValidationIssue[] GetValidationsForAdvancedMaskedTextBox(string value, SilverAdvancedMaskedTextBox contentControl){
            List<ValidationIssue> retval = new List<ValidationIssue>(); 
            // DataName serves as the label in the "must be specified" message.
            string label = contentControl.DataName;
            // A null or empty value produces only the missing-value issue; no format checks run.
            if (string.IsNullOrEmpty(value)){ retval.Add(new ValidationIssue{ Reason = string.Format("'{0}' must be specified", label?? ""), Source = contentControl }); }
            else{
                // Custom text needs a CustomRegex: if it is missing, a fatal issue is raised on
                // "CustomRegex"; if the value does not match it, a fatal issue is raised on
                // "Text".
                if (contentControl.TextType == TextType.Custom){
                    if (string.IsNullOrEmpty(contentControl.CustomRegex)){ retval.Add(new ValidationIssue(contentControl, "Please Provide the valid custom mask", null, BreakLevel.Fatal, "CustomRegex")); }
                    else if (!IsValueValidForMaskedText(contentControl.TextType, value, contentControl.CustomRegex))
                    retval.Add(new ValidationIssue(contentControl, string.Format("Please enter valid text", label), null, BreakLevel.Fatal, "Text"));
                }
                else {
                    // For non-custom types, the length check and the pattern check run
                    // independently, so both issues can be reported. For example, with
                    // MaximumNumber 5, the Number value "123456" fails only the length check.
                    if (value.Length > contentControl.MaximumNumber){ retval.Add(new ValidationIssue(contentControl, "Text length cannot be greater then Maximum length")); }
                    // The message uses the enum name, for example "Please enter valid SSN".
                    if (!IsValueValidForMaskedText(contentControl.TextType, value)){ retval.Add(new ValidationIssue { Reason = string.Format("Please enter valid {0}", contentControl.TextType.ToString()), Source = contentControl }); }
                }
            }
            return retval.ToArray();
        }

        /// <summary>
        /// Is Value Valid For Masked Text
        /// </summary>
        /// <param name="textType">the textType</param>
        /// <param name="valueToTest">value To Test</param>
        /// <param name="customRegex">The customRegex</param>
        private bool IsValueValidForMaskedText(TextType textType, string valueToTest, string customRegex = null){
            string regexExpression = string.Empty;
            switch (textType){
                case TextType.General:
                    // General text is accepted without running a regex.
                    return true;
                case TextType.Number:
                    // Accepts only digits: "123" matches and "12a" does not.
                    regexExpression = @"^\d*[0-9]?$";
                    break;
                case TextType.Decimal:
                    // Needs at least one digit, optionally followed by '.' or ',' and more digits.
                    // "3.14" and "3,14" match, but "3." and ".5" do not.
                    regexExpression = @"^\d*[0-9](|\.\d*[0-9]|,\d*[0-9])?$";
                    break;
                case TextType.Currency:
                    // Optional leading '$', then digits, then optionally exactly two decimals:
                    // "$10.50" and "10" match, but "10.5" does not.
                    regexExpression = @"^\$?\d+(\.(\d{2}))?$";
                    break;
                case TextType.EmailAddress:
                    // This pattern is anchored, so the whole value must be one address.
                    regexExpression = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
                    break;
                case TextType.SSN:
                    // Only the dashed form matches, for example "123-45-6789"; "123456789" fails.
                    regexExpression = @"^\d{3}-\d{2}-\d{4}$";
                    break;
                case TextType.Custom:
                    // A custom type without a pattern is invalid.
                    if (string.IsNullOrEmpty(customRegex)) return false;
                    regexExpression = customRegex;
                    break;
                default:
                    // Any TextType value not listed above throws instead of passing.
                    throw new ArgumentOutOfRangeException("textType");
            }
            // An invalid custom pattern matches nothing.
            try { return System.Text.RegularExpressions.Regex.IsMatch(valueToTest, regexExpression); }
            catch (ArgumentException) { return false; }
        }

        /// <summary>
        /// Update Compact Tag Data In Dynamic Context
        /// </summary>
        /// <param name="dataContextId">data Context Id</param>
        /// <param name="compactTagDataObjects">Compact Tag Data Objects</param>
        public void UpdateCompactTagDataInDynamicContext(string dataContextId, string compactTagDataObjects){
            // Expects a JSON array of TagData objects in the posted string.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            var tagDataValues = serializer.Deserialize<List<TagData>>(compactTagDataObjects);
            // Work on the shared holder is serialized through dynamicObjLocker. Removing the entry
            // before adding makes this a replace, so afterwards dataContextId maps to exactly the
            // tags posted here.
            lock (DynamicObjectContextProvider.dynamicObjLocker){
                DynamicObjectContextProvider.DynamicObjectHolderDictionary.Remove(dataContextId);
                DynamicObjectContextProvider.DynamicObjectHolderDictionary.Add(dataContextId, tagDataValues.ToArray());
            }
        }

        /// <summary>
        /// Run Start up.
        /// </summary>
        /// <param name="formCollection">Specific value which need to post</param>
        /// <returns>Action Result</returns>
        public ActionResult RunStartup(FormCollection formCollection){
            // Hidden fields _formId and _flowTrackingId, together with the fixed key, locate the
            // cached run surface.
            string formId = formCollection["_formId"];
            string flowTrackingId = formCollection["_flowTrackingId"];
            BaseFormRunSurface baseFormRunSurface = null;
            // Without a cached surface the action returns null, and the client receives no issues.
            if (UserDataCache.ContainsKey(flowTrackingId, formId, "BaseFormRunSurface")){
                baseFormRunSurface = UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formId, "BaseFormRunSurface");
                 // The posted values must be attached before validation and rules run, because the
                 // surface evaluates against its FormCollection.
                 baseFormRunSurface.FormCollection = formCollection;
                baseFormRunSurface.RunStartupValidation();
                // An empty component ID, no events and runAll set to true make startup evaluate
                // the rules without tying them to any event.
                baseFormRunSurface.CheckRulesToBeRun("",new SilverFormEvent[0],true);
                baseFormRunSurface.FormIssues.FormId = formId;
                // These flags tell the client that the issues came from startup and that the flow
                // must not continue.
                baseFormRunSurface.FormIssues.IsFromStartUp = true;
                baseFormRunSurface.FormIssues.IsContinueFlow = false;
                return Json(baseFormRunSurface.FormIssues);
            }
            return null;
        }

        /// <summary>
        /// Run CheckRulesToBeRun action.
        /// </summary>
        /// <param name="formCollectionData">formCollection Data</param>
        /// <returns>Action Result</returns>
        public ActionResult CheckRulesToBeRun(FormCollection formCollectionData){
            string formId = formCollectionData["_formId"];
            string flowTrackingId = formCollectionData["_flowTrackingId"];
            string[] splitRuleTypeValues = null;
            SilverFormEvent[] formEvent = null;
            try{
                 // Events is a comma-separated list. If the field is missing, Split throws on
                 // null, and that or a failure in GetFormEvents is caught here, so the events fall
                 // back to an empty array.
                 splitRuleTypeValues = formCollectionData["Events"].Split(new char[] { ',' });
                 formEvent = BaseFormRunSurface.GetFormEvents(splitRuleTypeValues);
            }
            catch (Exception){
                formEvent = new SilverFormEvent[] { };
            }
            string componentId = formCollectionData["ComponentId"];
            // Only the exact lowercase text "true" enables running all rules; "True" or a missing
            // value means false.
            bool runAllRule = formCollectionData["RunAllRule"] == "true";

            BaseFormRunSurface baseFormRunSurface = null;
            if (UserDataCache.ContainsKey(flowTrackingId, formId, "BaseFormRunSurface")){
                baseFormRunSurface = UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formId, "BaseFormRunSurface");
                 baseFormRunSurface.FormCollection = formCollectionData;
                baseFormRunSurface.FormIssues.FormId = formId;
                // A null result from the rule check ends the request with a null result instead of
                // issues.
                BaseFormRunSurface baseFormRunSurfaceValue = baseFormRunSurface.CheckRulesToBeRun(componentId, formEvent, runAllRule);
                if (baseFormRunSurfaceValue == null){
                    return null;
                }

                // Marks the issues as coming from an event rather than startup, and tells the
                // client not to continue the flow.
                baseFormRunSurface.FormIssues.IsFromStartUp = false;
                baseFormRunSurface.FormIssues.IsContinueFlow = false;
                return Json(baseFormRunSurface.FormIssues);
            }
         return null;   
        }

        /// <summary>
        /// Consume DataInSilverPropertyGrid.
        /// </summary>
        /// <param name="componentId">Component Id</param>
        /// <param name="formId">Form Id</param>
        /// <param name="flowTrackingId">flow Tracking Id</param>
        /// <param name="height">the height</param>
        /// <param name="width">the width</param>
        /// <returns>Action Result</returns>
        public ActionResult ConsumeDataInSilverPropertyGrid(string componentId, string formId, string flowTrackingId, string height, string width){
            BaseFormRunSurface baseFormRunSurface = null;
            // Without a cached run surface there is no form to search, so the action returns null.
            if (UserDataCache.ContainsKey(flowTrackingId, formId, "BaseFormRunSurface")){baseFormRunSurface = UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formId, "BaseFormRunSurface");} else {return null;}
            SilverFormComponentBase silverFormComponentBase = null;
            // Components are matched by the string form of ComponentId; an empty componentId
            // leaves the component null, which leads to a null result.
            if (!string.IsNullOrEmpty(componentId)){silverFormComponentBase = baseFormRunSurface.FormObject.Root.GetChildren<SilverFormComponentBase>().FirstOrDefault(x => x.ComponentId.ToString() == componentId);}
            
            if (silverFormComponentBase !=null){
                double heightValue = double.NaN, widthValue = double.NaN;
                // The literal text "null" means use the component's requested size. Otherwise the
                // text is parsed in the current culture, so "300" gives 300.0 and unparsable text
                // throws FormatException.
                heightValue = height == "null" ? silverFormComponentBase.RequestedHeight : Convert.ToDouble(height);
                widthValue = width == "null" ? silverFormComponentBase.RequestedWidth : Convert.ToDouble(width);
                ViewBag.Height = heightValue;
                ViewBag.Width = widthValue;
                // ControlData must be a PropertyGridDynamicObject, otherwise the cast throws.
                var dynmicObj = (PropertyGridDynamicObject)silverFormComponentBase.ControlData;
                return PartialView("~/Areas/HtmlPage/Views/Page/DynamicObjectPropertiesView.cshtml", dynmicObj);
            }
            return null;
        }

        /// <summary>
        /// Consume Data In Silver Wizard PropertyGrid
        /// </summary>
        /// <param name="componentId">Id Of the component</param>
        /// <param name="formId">Id Of the form</param>
        /// <param name="flowTrackingId">Tracking Id of the flow.</param>
        /// <param name="height">Height of the control.</param>
        /// <param name="width">Width of the control</param>
        /// <returns>Action Result.</returns>
        public ActionResult ConsumeDataInSilverWizardPropertyGrid(string componentId, string formId, string flowTrackingId, string height, string width)
        {
            BaseFormRunSurface baseFormRunSurface = null;
            if (UserDataCache.ContainsKey(flowTrackingId, formId, "BaseFormRunSurface")) { baseFormRunSurface = UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formId, "BaseFormRunSurface"); } else { return null; }
            SilverFormComponentBase silverFormComponentBase = null;
            if (!string.IsNullOrEmpty(componentId)) { silverFormComponentBase = baseFormRunSurface.FormObject.Root.GetChildren<SilverFormComponentBase>().FirstOrDefault(x => x.ComponentId.ToString() == componentId); }

            if (silverFormComponentBase != null)
            {
                double heightValue = double.NaN, widthValue = double.NaN;
                // Size handling matches the non-wizard property grid: "null" uses the component's
                // requested size, and other text is parsed as a double.
                heightValue = height == "null" ? silverFormComponentBase.RequestedHeight : Convert.ToDouble(height);
                widthValue = width == "null" ? silverFormComponentBase.RequestedWidth : Convert.ToDouble(width);
                ViewBag.Height = heightValue;
                ViewBag.Width = widthValue;
                var contextProvider = new ContextProviderNodeModel();
                // The component must be a SilverWizardPropertyGrid whose ConsumeDataReturnValue is
                // a ContextEditor. When IsObject is false, the view is rendered with an empty
                // model.
                if (((ContextEditor)((SilverWizardPropertyGrid)silverFormComponentBase).ConsumeDataReturnValue).IsObject)
                {
                    // Loads the full context snapshot for the grid's editorId.
                    var node = ServiceHolder.ContextProviderService.GetSnapshot(ContextHolder.GetCurrentUserContext(), ((SilverWizardPropertyGrid)silverFormComponentBase).editorId);
                    contextProvider.ContextProviderNode = node;
                    contextProvider.EditingContextID = ((SilverWizardPropertyGrid)silverFormComponentBase).editorId;
                    int i = 0;
                    // TempData keyed by the component ID carries this model to the next request.
                    TempData[Convert.ToString(((SilverWizardPropertyGrid)silverFormComponentBase).ComponentId)] = contextProvider;
                    // The loop writes only on its first pass, so TempData[editorId] is set to 0
                    // exactly when the snapshot has at least one child.
                    foreach (ContextProviderNode cont in node.Children)
                    {
                        if (i == 0) { TempData[((SilverWizardPropertyGrid)silverFormComponentBase).editorId] = 0; }
                        i++;
                    }
                    // Exposes editorId both through TempData for the next request and through
                    // ViewBag for this view.
                    TempData["EditorID"] = ((SilverWizardPropertyGrid)silverFormComponentBase).editorId;
                    ViewBag.IsDynamicObject = true;
                    ViewBag.EditorID = ((SilverWizardPropertyGrid)silverFormComponentBase).editorId;
                }
                return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", contextProvider);
            }
            return null;
        }

        /// <summary>
        /// Run forms based on flow
        /// </summary>
        /// <param name="FlowId">flow Id.</param>
        /// <param name="instanceID">Tracking Id of the flow.</param>
        /// <param name="flowAutoRun">Flow Auto Run</param>
        /// <param name="folderid">Input parameter</param>
        /// <param name="pageName">Input parameter</param>
        /// <returns>Action Result</returns>
        public ActionResult RunFlow(string FlowId, string instanceID, bool flowAutoRun = false, string folderid = null, string pageName = null){
            string actionUniqueId = "E|!~|" + FlowId + "|!~|TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration|!~|Run Flow|!~|";
            string entityId = FlowId;
            if (string.IsNullOrEmpty(actionUniqueId)) throw new ArgumentNullException("actionUniqueId");
            // Throws when FlowId is null or empty, before any flow service is called.
            if (string.IsNullOrEmpty(entityId)) throw new ArgumentNullException("entityId");

            // Start the flow
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            // The flow's declared inputs are converted into DataPairs by GetInputsFromParameters
            // only when there are any.
            DataDescription[] datadescription = ServiceHolder.FlowExecutionService.GetFlowInputs(userContext, FlowId);
            FlowExecutionStateInstruction instruction = null;
            List<DataPair> dataPair = new List<DataPair>();
            if(!ArrayUtilities.IsEmpty(datadescription))
                dataPair.AddRange(GetInputsFromParameters(datadescription));
            // The current folder ID and page name from the user cache are always added as flow
            // inputs, whether or not the flow declares inputs.
            dataPair.Add(new DataPair(Parameter_FolderId, UserSpecificCache.GetValue("CURRENT_FOLDERID")));
            dataPair.Add(new DataPair(Parameter_PageName, UserSpecificCache.GetValue("CURRENT_PAGENAME")));
            instruction = ServiceHolder.FlowExecutionService.StartFlowWithData(userContext, FlowId, dataPair.ToArray());


            // A null instruction stops the request with an exception.
            if (instruction == null) throw new Exception("Instruction cannot be null");
            FormSurfaceModel formSurfaceModel = new FormSurfaceModel();
            formSurfaceModel.FlowTrackingId = instruction.FlowTrackingId;
            // A step tracking ID exists only when the flow is paused on a form in session;
            // otherwise it stays empty.
            formSurfaceModel.FlowStepTrackingId = string.Empty;
            if (instruction is BaseFormInSessionInstruction){formSurfaceModel.FlowStepTrackingId = ((BaseFormInSessionInstruction)instruction).StepTrackingId;}
                // True when the flow completed straight away on start, so there is no form to
                // show.
                formSurfaceModel.FlowHasNoForm = instruction is FlowCompletedInstruction;
                formSurfaceModel.FlowId = FlowId;
                formSurfaceModel.Instruction = instruction;
                // flowAutoRun is passed to the view as AutoRestartOnComplete.
                formSurfaceModel.AutoRestartOnComplete = flowAutoRun;
                formSurfaceModel.IsFormHosted = true;
                formSurfaceModel.InstanceID = instanceID;
                // isMobileRequest is passed to the view through ViewBag.
                ViewBag.IsMobile = isMobileRequest;
                return PartialView("~/Areas/HtmlPage/Views/Form/FormSurfaceView.cshtml", formSurfaceModel);
            }
        }
    }
