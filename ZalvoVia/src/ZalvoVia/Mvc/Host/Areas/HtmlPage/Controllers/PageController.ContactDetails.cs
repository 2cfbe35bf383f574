/*
 * Serves the HTML page host's AJAX and view requests. It edits single levels of an approval chain
 * kept in a dynamic-object context, adds and lists the contact records (addresses, phones, email,
 * instant messenger, other contacts) tied to an owner reference id, and flattens log output into a
 * table payload. It also renders the date and time picker, builds combo list items from a flow
 * run, and updates grid rows from an editing context. The approval actions share state only
 * through DynamicObjectContextProvider: they fetch the ApprovalChain, change one level, then
 * unregister and register it again under the id with "DynamicContextID_" stripped. The contact
 * actions all check their inputs, call a service client with the current user context, and return
 * JSON; on bad input the Add actions do nothing and the list actions return JSON null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TorveNor.Design.ConfigurationStorage;
using ZalvoVia.Security;
using System.Dynamic;
using System.Transactions;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.Approvals;
using ZalvoVia.Mvc.Host.Controllers;
using TorveNor.Design.Form;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.Logging;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Flow.Mapping;
using System.Web.Hosting;
using System.ComponentModel.DataAnnotations;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.ServiceLayer.Services.Organization;
using TorveNor.ServiceLayer.Services.DataStore;
using TorveNor.ServiceLayer.Services.Folder;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        #region Approval
        /// <summary>
        /// Merges the result of the advanced approval popup back into the chain. contextId is
        /// "&lt;popupId&gt;$&lt;keys&gt;", for example "abc$DynamicContextID_7, x", which gives
        /// popup id "abc" and keys ["DynamicContextID_7","x"]. Only the first key is used. The
        /// edited ApprovalData is fetched from the form edit service by popup id and replaces the
        /// level at approvalControlLevel. The reply is "&lt;level&gt;#&lt;HowManyApprovers&gt;",
        /// for example "2#Any".
        /// </summary>
        public ActionResult GetApprovalAdvancedPopupData(string contextId, string approvalControlLevel)
        {
            ViewData["contextId"] = contextId;
            // A contextId without '$' makes index 1 below out of range and the request fails.
            string hashPartOfPopupId = contextId.Split('$')[0];
            // Spaces are removed before splitting, so "a, b" and "a,b" give the same keys.
            string dynamicContextKeys = contextId.Split('$')[1].Replace(" ", "");
            string[] dynamicContexts = dynamicContextKeys.Split(',');

            ViewData["approvalControlLevel"] = approvalControlLevel;
            // The as-cast yields null when the registered object is not an ApprovalChain, and the
            // Levels access below then throws.
            var tmpObj = DynamicObjectContextProvider.GetRegisteredObject(dynamicContexts[0]) as ApprovalChain;

            // approvalControlLevel must be an integer string and a valid index into Levels, or
            // Int32.Parse or the indexer throws.
            ApprovalData approvaldata = tmpObj.Levels[Int32.Parse(approvalControlLevel)];
            var formEditServiceClient = new FormEditServiceClient();
            var usercontext = ContextHolder.GetCurrentUserContext(); ;
            var result = formEditServiceClient.GetEditedObject(usercontext, hashPartOfPopupId);

            // The edited object must be an ApprovalData, or this cast throws.
            var data = (ApprovalData)result.OutputValue;

            tmpObj.Levels[Int32.Parse(approvalControlLevel)] = data;
            // The lookup above takes the prefixed key, while unregister and register take the bare
            // id, for example "DynamicContextID_7" becomes "7". Unregistering first keeps a stale
            // entry from staying under that id.
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(dynamicContexts[0].Replace("DynamicContextID_", ""));
            DynamicObjectContextProvider.RegisterDynamicObjectContext(tmpObj, dynamicContexts[0].Replace("DynamicContextID_", ""));
            object obj = approvalControlLevel + "#" + Convert.ToString(data.HowManyApprovers);
            return Json(obj,JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetRelationEntityPickerContent()
        {
            // Returned as a partial view so the picker markup comes back without a layout and can
            // be inserted into the page.
            return PartialView("~/Areas/HtmlPage/Views/Page/_RelationEntityPickerContent.cshtml");
        }

        /// <summary>
        /// The level is read and stored back as it is, so the visible effect is the chain being
        /// unregistered and registered again under the id with the prefix removed.
        /// </summary>
        public void SaveApprovalDataInContext(string contextId, string approvalControlLevel)
        {
            ApprovalChain tmpObj = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
            

            // Same preconditions as the popup action: the registered object must be an
            // ApprovalChain and the level must be a valid integer index.
            ApprovalData approvaldata = tmpObj.Levels[Int32.Parse(approvalControlLevel)];

            

            tmpObj.Levels[Int32.Parse(approvalControlLevel)] = approvaldata;
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", string.Empty));
            DynamicObjectContextProvider.RegisterDynamicObjectContext(tmpObj, contextId.Replace("DynamicContextID_", string.Empty));

        }
        /// <summary>
        /// Updates only the HowManyApprovers setting of one level. The text is mapped through
        /// GetHowManyApprovers, so unknown values become All.
        /// </summary>
        public void SaveApprovalTypeInContext(string contextId, string approvalControlLevel, string howManyApprovers)
        {
            ApprovalChain tmpObj = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
            tmpObj.Levels[Int32.Parse(approvalControlLevel)].HowManyApprovers = this.GetHowManyApprovers(howManyApprovers);
            // The chain is registered again after the change so the context holds the updated
            // object.
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", string.Empty));
            DynamicObjectContextProvider.RegisterDynamicObjectContext(tmpObj, contextId.Replace("DynamicContextID_", string.Empty));

        }
        /// <summary>
        /// Maps the trimmed text by exact, case-sensitive match. " Any " gives Any, but "any" or
        /// any other text falls through to All. A null argument throws on Trim.
        /// </summary>
        private HowManyApprovers GetHowManyApprovers(string howManyApprovers)
        {
            switch (howManyApprovers.Trim())
            {
                case "All":
                    return HowManyApprovers.All;
                case "Any":
                    return HowManyApprovers.Any;
            }
            return HowManyApprovers.All;
        }
        /// <summary>
        /// Same mapping rules as GetHowManyApprovers: trimmed, case-sensitive, and anything
        /// unrecognised becomes Rejected.
        /// </summary>
        private TimeOutAction GetActionToTakeOnTimeout(string actionToTakeOnTimeout)
        {
            switch (actionToTakeOnTimeout.Trim())
            {
                case "Approved":
                    return TimeOutAction.Approved;
                case "Rejected":
                    return TimeOutAction.Rejected;
                case "Escalated":
                    return TimeOutAction.Escalated;
            }
            return TimeOutAction.Rejected;
        }
        /// <summary>
        /// Not trimmed and case-sensitive. Only the exact text "false" gives false. "True",
        /// "FALSE", null and every other value give true, because a switch on a null string matches
        /// no case and does not throw.
        /// </summary>
        private bool GetBool(string value)
        {
            switch (value)
            {
                case "true":
                    return true;
                case "false":
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Trimmed, case-sensitive match on the four names. Any other text gives Never, and a null
        /// argument throws on Trim.
        /// </summary>
        private NotifyWhen GetNotifyWhen(string notifyWhen)
        {
            switch (notifyWhen.Trim())
            {
                case "AfterEachApproval":
                    return NotifyWhen.AfterEachApproval;
                case "Never":
                    return NotifyWhen.Never;
                case "OnCompletion":
                    return NotifyWhen.OnCompletion;
                case "OnRejection":
                    return NotifyWhen.OnRejection;
            }
            return NotifyWhen.Never;
        }
        #endregion
        #region Address
        /// <summary>
        /// Get Unique Guid
        /// </summary>
        /// <returns>string</returns>
        public JsonResult GetUniqueId()
        {
            // Guid.ToString() uses the default format: 36 characters, 32 hex digits in five
            // hyphen-separated groups.
            string uniqueId = Guid.NewGuid().ToString();

            return Json(uniqueId, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Add address
        /// </summary>
        /// <param name="address">Address</param>
        /// <param name="referenceId">Reference Id</param>
        public void AddAddress(Address address, string referenceId)
        {
            // With a null address or a blank referenceId nothing is saved and nothing is reported.
            // Being void, the action sends an empty response either way.
            if (address != null
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                AddressServiceClient client = new AddressServiceClient();

                client.AddAddress(ContextHolder.GetCurrentUserContext(), address, referenceId);
            }
        }

        /// <summary>
        /// Add Address From Editor Context
        /// </summary>
        /// <param name="editingContextId">Editing Context Id</param>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Address</returns>
        public JsonResult AddAddressFromEditorContext(string editingContextId, string referenceId)
        {
            // Starts from a new Address so that blank input still returns a serialised empty
            // object instead of null.
            Address address = new Address();
            if (!string.IsNullOrWhiteSpace(editingContextId)
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                AddressServiceClient client = new AddressServiceClient();

                address = client.AddAddressFromEditorContext(ContextHolder.GetCurrentUserContext(), editingContextId, referenceId);
            }

            return Json(address, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get Address List
        /// </summary>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Address Array</returns>
        public JsonResult GetAddressList(string referenceId, string isReadonlyMode)
        {
            // Stays null when either argument is blank, which the client receives as JSON null.
            Address[] address = null;
            if (!string.IsNullOrWhiteSpace(referenceId)
               && !string.IsNullOrWhiteSpace(isReadonlyMode))
            {
                // Convert.ToBoolean accepts "true" or "false" in any case with surrounding
                // whitespace. Other text such as "yes" throws FormatException.
                address = new AddressServiceClient().GetPermittedAddressesForOwner(ContextHolder.GetCurrentUserContext(), referenceId, Convert.ToBoolean(isReadonlyMode));
            }
            return Json(address, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Phone

        /// <summary>
        /// Add Phone
        /// </summary>
        /// <param name="phone">Phone</param>
        /// <param name="referenceId">Reference Id</param>
        public void AddPhone(Phone phone, string referenceId)
        {
            // Same rule as AddAddress: a null phone or blank referenceId is skipped silently.
            if (phone != null
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                PhoneServiceClient client = new PhoneServiceClient();

                client.AddPhone(ContextHolder.GetCurrentUserContext(), phone, referenceId);
            }
        }

        /// <summary>
        /// Add Phone From Editor Context
        /// </summary>
        /// <param name="editingContextId">Editing Context Id</param>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Phone</returns>
        public JsonResult AddPhoneFromEditorContext(string editingContextId, string referenceId, string typeOfPhone)
        {
            // A new Phone is returned when either id is blank, so the client always gets an
            // object.
            Phone phone = new Phone();
            if (!string.IsNullOrWhiteSpace(editingContextId)
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                PhoneType type;
                // On a failed parse, for example a null or misspelled name, type keeps
                // default(PhoneType) and isParsed is false. Both are passed on so the service can
                // tell a real type from the fallback. The parse is case-sensitive, and numeric
                // strings such as "1" also parse.
                bool isParsed = Enum.TryParse(typeOfPhone, out type);
                PhoneServiceClient client = new PhoneServiceClient();

                phone = client.AddPhoneFromEditorContext(ContextHolder.GetCurrentUserContext(), editingContextId, referenceId, type, isParsed);
            }

            return Json(phone, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get Phone List
        /// </summary>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Phone Array</returns>
        public JsonResult GetPhoneList(string referenceId, string isReadonlyMode)
        {
            // Null unless both arguments are non-blank. isReadonlyMode follows the same
            // Convert.ToBoolean rules as the address list.
            Phone[] phone = null;
            if (!string.IsNullOrWhiteSpace(referenceId)
                && !string.IsNullOrWhiteSpace(isReadonlyMode))
            {
                phone = new PhoneServiceClient().GetPermittedPhonesForOwner(ContextHolder.GetCurrentUserContext(), referenceId, Convert.ToBoolean(isReadonlyMode));
            }

            return Json(phone, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Email Address

        /// <summary>
        /// Add Email Address
        /// </summary>
        /// <param name="emailAddress">Add Email Address</param>
        /// <param name="referenceId">Reference Id</param>
        public void AddEmailAddress(EmailAddress emailAddress, string referenceId)
        {
            // A null emailAddress or blank referenceId is skipped without a response body.
            if (emailAddress != null
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                new EmailAddressServiceClient().AddEmailAddress(ContextHolder.GetCurrentUserContext(), emailAddress, referenceId);
            }
        }

        /// <summary>
        /// Add Email Address From Editor Context
        /// </summary>
        /// <param name="editingContextId">Editing Context Id</param>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Email Address</returns>
        public JsonResult AddEmailAddressFromEditorContext(string editingContextId, string referenceId)
        {
            // An empty EmailAddress stands as the reply when either id is blank.
            EmailAddress emailAddress = new EmailAddress();
            if (!string.IsNullOrWhiteSpace(editingContextId)
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                emailAddress = new EmailAddressServiceClient().AddEmailAddressFromEditorContext(ContextHolder.GetCurrentUserContext(), editingContextId, referenceId);
            }

            return Json(emailAddress, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get Email Address List
        /// </summary>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Email Address Array</returns>
        public JsonResult GetEmailAddressList(string referenceId, string isReadonlyMode)
        {
            EmailAddress[] emailAddress = null;

            if (!string.IsNullOrWhiteSpace(referenceId)
                && !string.IsNullOrWhiteSpace(isReadonlyMode))
            {
                // An isReadonlyMode that is not a boolean string throws here.
                emailAddress = new EmailAddressServiceClient().GetPermittedEmailAddressesForOwner(ContextHolder.GetCurrentUserContext(), referenceId, Convert.ToBoolean(isReadonlyMode));
            }

            return Json(emailAddress, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Instant Messenger


        /// <summary>
        /// Add Im Address
        /// </summary>
        /// <param name="imAddress">Add Instant Messenger Address</param>
        /// <param name="referenceId">Reference Id</param>
        public void AddImAddress(InstantMessengerAddress imAddress, string referenceId)
        {
            // A null imAddress or blank referenceId means no call to the service.
            if (imAddress != null
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                new InstantMessengerServiceClient().AddInstantMessengerAddress(ContextHolder.GetCurrentUserContext(), imAddress, referenceId);
            }

        }

        /// <summary>
        /// Add Im Address From Editor Context
        /// </summary>
        /// <param name="editingContextId">Editing Context Id</param>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Instant Messenger</returns>
        public JsonResult AddImAddressFromEditorContext(string editingContextId, string referenceId)
        {
            // An empty InstantMessengerAddress is returned for blank input, matching the other
            // contact types.
            InstantMessengerAddress imAddress = new InstantMessengerAddress();
            if (!string.IsNullOrWhiteSpace(editingContextId)
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                imAddress = new InstantMessengerServiceClient().AddInstantMessengerFromEditorContext(ContextHolder.GetCurrentUserContext(), editingContextId, referenceId);
            }

            return Json(imAddress, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get Im Address List
        /// </summary>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Instant Messenger Array</returns>
        public JsonResult GetImAddressList(string referenceId, string isReadonlyMode)
        {
            InstantMessengerAddress[] imAddress = null;
            if (!string.IsNullOrWhiteSpace(referenceId)
                && !string.IsNullOrWhiteSpace(isReadonlyMode))
            {
                // Returns null JSON unless both inputs are present. The flag parses as in the
                // other list actions.
                imAddress = new InstantMessengerServiceClient().GetPermittedInstantMessengerAddressesForOwner(ContextHolder.GetCurrentUserContext(), referenceId, Convert.ToBoolean(isReadonlyMode));
            }

            return Json(imAddress, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Other Contact

        /// <summary>
        /// Add Other Contact
        /// </summary>
        /// <param name="otherContact">Other Contact</param>
        /// <param name="referenceId">Reference Id</param>
        public void AddOtherContact(OtherContact otherContact, string referenceId)
        {
            // A null otherContact or blank referenceId is ignored without an error.
            if (otherContact != null
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                var client = new OtherContactServiceClient();

                client.AddOtherContact(ContextHolder.GetCurrentUserContext(), otherContact, referenceId);
            }
        }

        /// <summary>
        /// Add Other Contact From Editor Context
        /// </summary>
        /// <param name="editingContextId">Editing Context Id</param>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Other Contact</returns>
        public JsonResult AddOtherContactFromEditorContext(string editingContextId, string referenceId)
        {
            // For blank input the reply is a new, empty OtherContact.
            OtherContact otherContact = new OtherContact();
            if (!string.IsNullOrWhiteSpace(editingContextId)
                && !string.IsNullOrWhiteSpace(referenceId))
            {
                otherContact = new OtherContactServiceClient().AddOtherContactFromEditorContext(ContextHolder.GetCurrentUserContext(), editingContextId, referenceId);
            }

            return Json(otherContact, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get Other Contact List
        /// </summary>
        /// <param name="referenceId">Reference Id</param>
        /// <returns>Other Contact Array</returns>
        public JsonResult GetOtherContactList(string referenceId, string isReadonlyMode)
        {
            OtherContact[] otherContact = null;
            if (!string.IsNullOrWhiteSpace(referenceId)
                && !string.IsNullOrWhiteSpace(isReadonlyMode))
            {
                // Same permitted-for-owner lookup as the other contact types, with the parsed
                // read-only flag.
                otherContact = new OtherContactServiceClient().GetPermittedOtherContactsForOwner(ContextHolder.GetCurrentUserContext(), referenceId, Convert.ToBoolean(isReadonlyMode));
            }

            return Json(otherContact, JsonRequestBehavior.AllowGet);
        }
        #endregion
        /// <summary>
        /// Get Data For Log Viewer PartView
        /// </summary>
        public DecisionsJsonResult GetLogViewerPartData()
        {
            // Turns the log result set into one dictionary per row, keyed by each cell's Name.
            // Every value becomes a string, and null becomes "".
            LoggingServiceClient client = new LoggingServiceClient();
            var resultSet = client.GetLogOutput(ContextHolder.GetCurrentUserContext());
            List<Dictionary<string, object>> resultList = new List<Dictionary<string, object>>();
            // AllowGet is set so the log data can be fetched with a GET request.
            var jsonResult = new DecisionsJsonResult()
            {
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };

            foreach (var row in resultSet.Rows)
            {
                var local = new Dictionary<string, object>();

                for (var i = 0; i < row.Data.Length; i++)
                {
                    object data = row.Data[i].OutputValue;
                    // Cell i is checked against column i, so row data must be in column order.
                    // Only DateTime values in "ShortDate" columns are reformatted. Other dates go
                    // through Convert.ToString and use the current culture's default format.
                    if (row.Data[i].OutputValue != null && row.Data[i].OutputValue.GetType() == typeof(DateTime) && resultSet.Columns[i].DateTimeFormat.ToString() == "ShortDate")
                        data = Convert.ToDateTime(row.Data[i].OutputValue).ToString("MM/dd/yyyy");
                    local[row.Data[i].Name] = data == null ? String.Empty : Convert.ToString(data);
                }

                resultList.Add(local);
            }
            var localObject = resultList.ToArray();
            // The rows are sent under the single property aaData.
            var obj = new {
                aaData = localObject
            };

            jsonResult.Data = obj;
            return jsonResult;
        }

        #region DateAndTimePicker

        /// <summary>
        /// Date And Time Picker View
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="id">Id</param>
        /// <param name="timePickerDisplay">Time Picker Display</param>
        public ActionResult DateAndTimePicker(string name, string id, string timePickerDisplay, string dataName,string componentName)
        {
            // The ViewData keys carry the request values to the picker view unchanged. "dataname"
            // and "componentname" are lowercase while the parameters are camel-cased.
            ViewData["DateAndTimeEditorInstanceId"] = id;
            ViewData["name"] = name;
            ViewData["timePickerDisplay"] = timePickerDisplay;
            ViewData["dataname"] = dataName;
            ViewData["componentname"] = componentName;
            return View("~/Views/Action/PropertyGrid/DateAndTimePicker.cshtml");
        }

        #endregion  

        #region
        /// <summary>
        /// Expects "&lt;name&gt;#&lt;value&gt;$&lt;flow&gt;", for example "Country#US$f1". arr[0]
        /// cannot contain '$' after the first split, so subFlow always holds one entry and only one
        /// name/value pair is sent. arr[1] is passed to RunSyncFlowWithData with that pair.
        /// </summary>
        public string CommonComboDataFromFlow(string strName)
        {
            string[] arr = strName.Split('$');
            string[] subFlow = arr[0].Split('$');
            FlowCompletedInstruction instruction = null;
            var fes = new FlowExecutionServiceClient();
            var con = new List<DataPair>();
            foreach (string arrName in subFlow)
            {
                // A pair without '#' makes index 1 out of range and the call throws.
                con.Add(new DataPair() { Name = arrName.Split('#')[0], OutputValue = arrName.Split('#')[1] });
            }

            instruction = fes.RunSyncFlowWithData(ContextHolder.GetCurrentUserContext(), arr[1], con.ToArray());
            // The first result datum must be a string array, or this cast throws.
            string[] resultData = (string[])instruction.ResultData[0].OutputValue;
            string result = string.Empty;
            foreach (string res in resultData)
            {
                // HtmlEncode also encodes quotes, so one encoded value can fill the single-quoted
                // itemValue and itemName attributes and the item text.
                string encoded = HttpUtility.HtmlEncode(res);
                result += "<li class='' itemValue='" + encoded + "' itemName='" + encoded + "'>" + encoded + "</li>";
            }
            return result;
        }
        #endregion
        
        #region EditorGrid
        /// <summary>
        /// Accepts only POST. ValidateInput(false) switches off ASP.NET request validation, so
        /// posted grid values may contain markup.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult EditDataGridFromEditorContext(DynamicGridEditorModel dynamicGridEditorModel)
        {
            // The entity is read from the filtered editing context before the grid data is updated
            // against it.
            object entity = GetObjectFromFilteredContext(dynamicGridEditorModel.EditingContextId);
            
            // The rows come from UpdateDynamicDataGridData for the given component, form, flow
            // tracking id and selected row indexes, and are returned unchanged as the JSON body.
            List<Dictionary<string, object>> result = UpdateDynamicDataGridData(dynamicGridEditorModel.ComponentId, dynamicGridEditorModel.FormId, dynamicGridEditorModel.FlowTrackingId, entity, dynamicGridEditorModel.SelectedRowIndexs,  true);
            
            return new DecisionsJsonResult { Data = result};
        }
        #endregion
    }
}
