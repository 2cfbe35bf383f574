/*
 * Runs the server side of the dynamic data grid: deleting and editing rows, changing a single
 * cell, storing the selected row, and rendering a date picker for grid cells. Grid state lives in
 * DynamicObjectContextProvider as two registered objects. The form data is an object array of row
 * objects, and the processed data is a list of dictionaries that the grid displays. Lookups here
 * use the context id as passed, but every change is stored by unregistering and then registering
 * the object under the id with "DynamicContextID_" removed. Row ids arrive from the client
 * counting from 1.
 */
#region USING

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using TorveNor.ServiceLayer;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.ContextData;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using System.Reflection;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Models;
using System.Web;
using TypeUtilities = TorveNor.Utilities.TypeUtilities;
using System.Reflection.Emit;
using TorveNor;
using System.Web.Routing;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

#endregion

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class FormController : Controller
    {
        #region METHODS

        #region DynamicDataGridMethodsComponent

        /// <summary>
        /// In delete mode, both contexts lose the same row, so form rows and displayed rows stay
        /// aligned. For example, rowId "3" removes index 2 from each. Edit mode only returns the
        /// current processed data. Any other mode, or a delete where either context is missing,
        /// returns JSON of an empty string.
        /// </summary>
        public JsonResult ProcessDynamicDataGridRecords(string contextIDForFormData, string contextIDForProcessedData, string rowId, string operationMode)
        {
            if (operationMode == "delete")
            {
                dynamic formDataDynamicObjectContext = DynamicObjectContextProvider.GetRegisteredObject(contextIDForFormData);
                dynamic processedData = DynamicObjectContextProvider.GetRegisteredObject(contextIDForProcessedData);
                if (formDataDynamicObjectContext != null && processedData != null)
                {
                    List<object> rowData = new List<object>();
                    // The rows are copied into a list because an array cannot remove items. The
                    // cast needs the form data to be an object array.
                    rowData.AddRange((object[])formDataDynamicObjectContext);
                    rowData.RemoveAt(Convert.ToInt32(rowId) - 1);
                    DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextIDForFormData.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.RegisterDynamicObjectContext(rowData.ToArray(), contextIDForFormData.Replace("DynamicContextID_", ""));
                    ((List<Dictionary<string,object>>)processedData).RemoveAt(Convert.ToInt32(rowId) - 1);
                    DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextIDForProcessedData.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.RegisterDynamicObjectContext(processedData, contextIDForProcessedData.Replace("DynamicContextID_", ""));
                    // The processed data is read back after it is registered again, so the reply
                    // reflects what is now stored.
                    processedData = DynamicObjectContextProvider.GetRegisteredObject(contextIDForProcessedData);
                    DecisionsJsonResult res = new DecisionsJsonResult();
                    res.Data = processedData.ToArray();
                    res.JsonRequestBehavior = JsonRequestBehavior.AllowGet;
                    return res;
                }
            }
            else if (operationMode == "edit")
            {
                dynamic processedData = DynamicObjectContextProvider.GetRegisteredObject(contextIDForProcessedData);
                DecisionsJsonResult res = new DecisionsJsonResult();
                res.Data = processedData.ToArray();
                res.JsonRequestBehavior = JsonRequestBehavior.AllowGet;
                return res;
            }
            return this.Json(String.Empty);
        }

        public JsonResult UpdateEditedCellValueDynamicDataGrid(string contextIDForFormData, string contextIDForProcessedData, string rowId, string colId, string colName, string newValue)
        {
            dynamic formDataDynamicObjectContext = DynamicObjectContextProvider.GetRegisteredObject(contextIDForFormData);
            var processedData = DynamicObjectContextProvider.GetRegisteredObject(contextIDForProcessedData);
            if (formDataDynamicObjectContext != null)
            {
                object[] formDataObject = ((object[])(formDataDynamicObjectContext));
                // The client's 1-based row id is turned into a 0-based one; zero and negative ids
                // are left as they are.
                if (Convert.ToInt32(rowId) > 0)
                    rowId = ((Convert.ToInt32(rowId) - 1)).ToString();
                int colIndexOnPage = -1;
                // This finds the array index of the rowId-th non-null row, skipping null slots.
                // For example, with [A, null, B] and rowId "2" (now "1"), the counter reaches 0 at
                // A and 1 at B, so index 2 is chosen.
                for (int i = 0; i < formDataObject.Length; i++)
                {
                    if (formDataObject[i] != null)
                    {
                        colIndexOnPage++;
                        if (colIndexOnPage.ToString().Equals(rowId))
                        {
                            colIndexOnPage = i;
                            break;
                        }
                    }
                }
                if (colIndexOnPage > -1)
                {
                    var formDataTempObject = formDataObject[colIndexOnPage];
                    // For DynamicObject rows, every DataPair whose name equals colName gets the
                    // raw string, with no type conversion.
                    if (formDataTempObject is DynamicObject)
                    {
                        DynamicObject dynamicObject = (DynamicObject)(formDataTempObject);
                        DataPair[] dataPair = dynamicObject.Data;
                        for (int i = 0; i < dataPair.Length; i++)
                        {
                            DataPair dataElem = dataPair[i];
                            if (String.Equals(dataElem.Name, colName))
                            {
                                dataElem.OutputValue = newValue;
                            }
                        }
                        formDataTempObject = dynamicObject;
                        formDataObject[colIndexOnPage] = formDataTempObject;
                    }
                    else
                    {
                        // For other rows, the column is the property named colName, set by
                        // reflection. Enum values are parsed ignoring case. Other values go
                        // through Convert.ChangeType to the underlying type of a Nullable, so "42"
                        // for an int? property becomes 42.
                        var p = formDataTempObject.GetType().GetProperty(colName);//Property for result context
                        var resultTypeName = TypeUtilities.FindTypeByFullName(p.PropertyType.ToString(), true);//result type
                        object convValue = string.Empty;
                        if (resultTypeName.BaseType != null && resultTypeName.BaseType.FullName == typeof(Enum).ToString())
                        {
                            convValue = Enum.Parse(resultTypeName, newValue, true);
                        }
                        else
                        {
                            convValue = Convert.ChangeType(newValue, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
                        }
                        p.SetValue(formDataTempObject, convValue, null);
                        formDataObject[colIndexOnPage] = formDataTempObject;
                    }
                    // Both contexts are registered again; the processed data is stored unchanged.
                    DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextIDForFormData.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.RegisterDynamicObjectContext(formDataObject, contextIDForFormData.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextIDForProcessedData.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.RegisterDynamicObjectContext(processedData, contextIDForProcessedData.Replace("DynamicContextID_", ""));
                }
            }

            // formDataObject is the same array reference as formDataDynamicObjectContext, so the
            // reply already includes the edited cell.
            return new DecisionsJsonResult { Data = formDataDynamicObjectContext, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
        }

        public void UpdateDynamicGridSelRow(string rowId, string selectedRowContextId)
        {
            DynamicObjectContextProvider.UnRegisterDynamicObjectContext(selectedRowContextId.Replace("DynamicContextID_", ""));
            // The row id string itself becomes the registered object for the selected-row context.
            DynamicObjectContextProvider.RegisterDynamicObjectContext(rowId, selectedRowContextId.Replace("DynamicContextID_", ""));
        }

        #endregion

        #region DataGrid

        public ActionResult LoadDataGridDatePicker(string id)
        {
            DateTime now = DateTime.Now;

            // Attribute dictionaries for the shared CommonDatePicker partial. The input starts at
            // the server's local current time, and id becomes the instance id of the view.
            DatePickerModel model = new DatePickerModel()
            {
                MainDivAttrbs = new Dictionary<string, object>()
                {
                    {"style"," max-height:25px !important;"},
                    {"IsControl","true"},
                    {"iscontrolloaded","false"},
                    {"componentName","DataGridDatePicker"},
                    {"id","DataGridDatePicker"}
                },
                CalenderLoaderDivAttribs = new Dictionary<string, object>()
                {
                    {"class","calendar"},
                    {"style","display:none;float: left;z-index: 1003;position: relative;"}
                },
                DatePickerDivAttribs = new Dictionary<string, object>()
                {
                    {"style","width: 100%;"}
                },
                DatePickerInputAttribs = new Dictionary<string, object>()
                {
                    {"value",now},
                    {"placeholder","<M/d/yyyy>"}
                },
                InstanceId = id
            };
            return PartialView("CommonDatePicker", model);
        }

        #endregion
        #endregion
    }
}
