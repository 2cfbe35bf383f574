/*
 * Server actions that change the rows of a dynamic data grid on a running form. They remove an
 * entry from a registered form-data array, append an object taken from a closed editing context,
 * remove selected rows, and write one inline-edited cell. A grid is found through the run surface
 * cached in UserDataCache by flow tracking ID and form ID, then by component Guid among the form's
 * children. Each grid keeps two index-aligned lists: formatted row dictionaries in
 * ConsumeDataReturnValue and source objects in gridDataSource. Every grid change is applied to
 * both lists at the same index. Adding and removing go through UpdateDynamicDataGridData, which
 * rebuilds the grid with SetUpDataGrid and returns the formatted rows.
 */
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Controllers;
using System.Collections.Generic;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Mvc.Host.Models;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ZalvoVia.Mvc.Host.Helpers;
using Decisions.Silverlight.UI.Forms;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// Removes one entry from the array registered under the form-data context and registers
        /// the shorter array again. rowId is read as one-based, but only values above zero are
        /// decremented, so "0" and "1" both pick the first non-null entry. The result is null
        /// whether or not a row was removed.
        /// </summary>
        public JsonResult DeleteDataGridFromEditorContext(DynamicGridEditorModel dynamicGridEditorModel)
        {
            string FormDataContextID = dynamicGridEditorModel.ContextIDForFormData;
            string ProcessedDataContextID = dynamicGridEditorModel.ContextIDForProcessedData;
            string rowId = dynamicGridEditorModel.CurrentRowId;

            // When nothing is registered for the form-data ID, the method does nothing and still
            // returns null.
            dynamic FormData = DynamicObjectContextProvider.GetRegisteredObject(FormDataContextID);
            dynamic ProcessedData = DynamicObjectContextProvider.GetRegisteredObject(ProcessedDataContextID);

            if (FormData != null)
            {
                // A registered object that is not an array makes this cast throw
                // InvalidCastException.
                dynamic[] arrData = (dynamic[])FormData;
                // Convert.ToInt32 throws FormatException on non-numeric text. A null rowId
                // converts to 0, so it stays null and matches no position.
                if (Convert.ToInt32(rowId) > 0)
                    rowId = (Convert.ToInt32(rowId) - 1).ToString();
                int deletedIndex = -1;
                int position = -1;
                // The position counts only non-null entries, and the loop maps it to the physical
                // array index. For example, with [a, null, b] and rowId "2" (so "1"), the count
                // reaches 1 at i = 2, and slot 2 is removed. A rowId past the last non-null entry
                // matches nothing, so deletedIndex stays -1 and no row is removed.
                for (int i = 0; i < arrData.Length; i++)
                {
                    if (arrData[i] != null)
                    {
                        position++;
                        if (position.ToString().Equals(rowId))
                        {
                            deletedIndex = i;
                            break;
                        }
                    }
                }

                if (deletedIndex > -1)
                {
                    // Removing from a list copy and converting it back yields a new array one
                    // entry shorter. The registered contexts still hold the old array, which is
                    // why they are registered again below.
                    List<Object> list = arrData.ToList<Object>();
                    list.RemoveAt(deletedIndex);
                    FormData = list.ToArray();
                    // The register and unregister calls take each ID with the "DynamicContextID_"
                    // prefix stripped. Each context is unregistered before it is registered again,
                    // and both the form-data and processed-data keys end up holding the same new
                    // array.
                    DynamicObjectContextProvider.UnRegisterDynamicObjectContext(FormDataContextID.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.RegisterDynamicObjectContext(FormData, FormDataContextID.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.UnRegisterDynamicObjectContext(ProcessedDataContextID.Replace("DynamicContextID_", ""));
                    DynamicObjectContextProvider.RegisterDynamicObjectContext(FormData, ProcessedDataContextID.Replace("DynamicContextID_", ""));
                }
            }
            return null;
        }

        /// <summary>
        /// Ends the editing session with CloseWithoutRemoving and returns the object that was being
        /// edited. A value comes back only when the result is a FilteredContextProvider wrapping a
        /// ReflectionContextProvider or a DynamicObjectContextProvider, in which case it is that
        /// wrapped provider's Target. Any other result gives null.
        /// </summary>
        public Object GetObjectFromFilteredContext(String editingContext)
        {
            Object returnVal = null;
            TorveNor.Design.Properties.IContextProvider contextProv
                 = DynamicObjectContextProvider.EditComplete(editingContext, TorveNor.Design.Properties.EditCompleteType.CloseWithoutRemoving);

            // get data from editing contexts:
            if (contextProv is TorveNor.Design.Properties.FilteredContextProvider)
            {
                // get data from property grid context:
                if (((TorveNor.Design.Properties.FilteredContextProvider)contextProv).WrappedContext is TorveNor.Design.Properties.ReflectionContextProvider)
                    returnVal = ((TorveNor.Design.Properties.ReflectionContextProvider)((TorveNor.Design.Properties.FilteredContextProvider)contextProv).WrappedContext).Target;

                // get data from dynamic object context:
                if (((TorveNor.Design.Properties.FilteredContextProvider)contextProv).WrappedContext is TorveNor.Design.Properties.DynamicObjectContextProvider)
                    returnVal = ((TorveNor.Design.Properties.DynamicObjectContextProvider)((TorveNor.Design.Properties.FilteredContextProvider)contextProv).WrappedContext).Target;
            }

            return returnVal;

        }

        /// <summary>
        /// Applies one change to the grid's two row lists and then rebuilds the grid. A non-null
        /// row is appended, or with isEdit it replaces the row at the first selected index. A null
        /// row removes each selected index. The result is the formatted-row list after the change,
        /// or an empty list when no surface is cached or componentId is empty.
        /// </summary>
        public List<Dictionary<string, Object>> UpdateDynamicDataGridData(String componentId, String formId, String flowTrackingId,Object row = null, int[] selectedRowIndex = null,bool isEdit = false)
        {
            List<Dictionary<string, Object>> returnValue = new List<Dictionary<string, Object>>();

            // The run surface is cached per flow tracking ID and form ID under the key
            // "BaseFormRunSurface"; without it no grid can be located.
            if (UserDataCache.ContainsKey(flowTrackingId, formId, "BaseFormRunSurface"))
            {
                ZalvoVia.Mvc.Host.Helpers.BaseFormRunSurface surface = UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formId, "BaseFormRunSurface");
                SilverFormComponentBase silverFormComponentBase = null;

                if (!String.IsNullOrEmpty(componentId))
                {
                    // componentId is parsed as a Guid inside the predicate, so a malformed ID
                    // throws FormatException as soon as any child is compared.
                    silverFormComponentBase = surface.FormObject.Root
                              .GetChildren<SilverFormComponentBase>()
                              .FirstOrDefault(componentBaseItem =>
                              {
                                  return componentBaseItem.ComponentId == new Guid(componentId);
                              });

                    var dataGridControl = silverFormComponentBase as Welnotec.Components.SilverDynamicDataGrid;

                    // Only descriptions with UseField set reach GetFormatedRow, and a null result
                    // leaves the list empty.
                    TorveNor.Design.Flow.Mapping.DataDescription[] arrDataDes = TorveNor.Utilities.Data.DataUtilities.GetDataDescriptionsForType(dataGridControl.Type, TorveNor.Utilities.Data.DataDescriptionType.DecisionsNative);
                    List<TorveNor.Design.Flow.Mapping.DataDescription> dataDes = new List<TorveNor.Design.Flow.Mapping.DataDescription>();
                    if (arrDataDes != null)
                        dataDes.AddRange(arrDataDes.Where(o => o.UseField));

                    DateTimeFormatInfo customCultureInfo = DateTimeUtilities.GetCurrentDateFormat();

                    List<TorveNor.ServiceLayer.Services.ContextData.DataPair> dataPairs
                       = new List<TorveNor.ServiceLayer.Services.ContextData.DataPair>();

                    // Each date-time column contributes a pair of its field name and its
                    // configured DateTimeFormat, which is handed to GetFormatedRow together with
                    // the current date format.
                    if (dataGridControl.Columns != null)
                    {
                        foreach (var col in dataGridControl.Columns)
                        {
                            if (col.IsDateTime)
                            {
                                dataPairs.Add(new TorveNor.ServiceLayer.Services.ContextData.DataPair(col.FieldName, col.DateTimeFormat));
                            }
                        }
                    }

                    // data holds the formatted dictionaries the grid shows, and arrayData holds
                    // the source objects. Each branch below changes both at the same index so the
                    // two stay aligned.
                    var data = (List<Dictionary<string, Object>>)dataGridControl.ConsumeDataReturnValue;
                    var arrayData = dataGridControl.TypedContent.gridDataSource;


                    if (row != null)
                    {
                        Dictionary<string, Object> newRow = dataGridControl.GetFormatedRow(row, dataDes.ToArray(), dataPairs, customCultureInfo, data.Count);
                        if (isEdit)
                        {
                            if (selectedRowIndex != null)
                            {
                                // Only the first selected index is used, and a negative value is
                                // treated as 0. An index outside either list leaves both
                                // unchanged; for example, selecting 5 in a 3-row grid does
                                // nothing.
                                int index = selectedRowIndex[0] >= 0 ? selectedRowIndex[0] : 0;
                                if (index < data.Count && index < arrayData.Count)
                                {
                                    // The formatted row's _RowIndex is set to the slot it
                                    // replaces.
                                    newRow["_RowIndex"] = index;
                                    data[index] = newRow;
                                    arrayData[index] = row;
                                }
                            }
                        }
                        else
                        {
                            data.Add(newRow);
                            arrayData.Add(row);
                        }
                    }
                    else
                    {
                        if (selectedRowIndex != null)
                        {
                            // Indices are removed from last to first. With ascending input such as
                            // [1, 3], removing 3 first keeps index 1 pointing at the same row.
                            // After each removal from data, every remaining row's _RowIndex is
                            // reset to its new position. Out-of-range indices are skipped
                            // separately for each list.
                            for (int i = selectedRowIndex.Length - 1; i >= 0; i--)
                            {
                                if (data != null && selectedRowIndex[i] >= 0 && selectedRowIndex[i] < data.Count) 
                                {
                                    data.RemoveAt(selectedRowIndex[i]);
                                    for (int j = 0; j < data.Count; j++)
                                    {
                                        data[j]["_RowIndex"] = j;
                                    }

                                }
                                if(arrayData != null && selectedRowIndex[i] >= 0 && selectedRowIndex[i] < arrayData.Count)
                                    arrayData.RemoveAt(selectedRowIndex[i]);
                            }
                        }
                    }

                    System.Collections.IEnumerable gridDtaSource = arrayData;
                    // When gridDataSource is a List<object> it is passed as it is; otherwise the
                    // formatted rows become the grid's source.
                    List<object> tableDataSrc = gridDtaSource as List<object> ?? data.Cast<object>().ToList();

                    dataGridControl.SetUpDataGrid(dataGridControl.ComponentId.ToString(), tableDataSrc);
                    // The returned list is the component's own data list, so it includes the
                    // change just made.
                    returnValue = data;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Appends the object from the closed editing context as a new row, with isEdit left false.
        /// If the context yields null, the call takes the removal path with no selected indices,
        /// which changes nothing but still rebuilds the grid.
        /// </summary>
        public JsonResult AddDataGridFromEditorContext(DynamicGridEditorModel dynamicGridEditorModel)
        {
            Object obj = GetObjectFromFilteredContext(dynamicGridEditorModel.EditingContextId);
            var data = UpdateDynamicDataGridData(dynamicGridEditorModel.ComponentId, dynamicGridEditorModel.FormId, dynamicGridEditorModel.FlowTrackingId, obj);
            return new DecisionsJsonResult { Data = data };
        }

        public JsonResult RemoveSelectedRowsFromDataGrid(DynamicGridEditorModel dynamicGridEditorModel)
        {
            // Passing no row selects the removal branch for the given indices.
            var data = UpdateDynamicDataGridData(dynamicGridEditorModel.ComponentId, dynamicGridEditorModel.FormId, dynamicGridEditorModel.FlowTrackingId, null, dynamicGridEditorModel.SelectedRowIndexs);
            return new DecisionsJsonResult { Data = data };
        }

        /// <summary>
        /// Writes one inline-typed cell into both the source object and the formatted row at the
        /// first selected index. Each failed check returns without any change. Unlike the add and
        /// remove paths, it does not call SetUpDataGrid; it only changes the two lists in place.
        /// </summary>
        public void UpdateOnInlineEditDataGrid(DynamicGridEditorModel dynamicGridEditorModel)
        {
            if (dynamicGridEditorModel.SelectedRowIndexs != null)
            {
                int index = dynamicGridEditorModel.SelectedRowIndexs[0];
                if (UserDataCache.ContainsKey(dynamicGridEditorModel.FlowTrackingId, dynamicGridEditorModel.FormId, "BaseFormRunSurface"))
                {
                    ZalvoVia.Mvc.Host.Helpers.BaseFormRunSurface surface = UserDataCache.GetValue<BaseFormRunSurface>(dynamicGridEditorModel.FlowTrackingId, dynamicGridEditorModel.FormId, "BaseFormRunSurface");
                    SilverFormComponentBase silverFormComponentBase = null;

                    if (!String.IsNullOrEmpty(dynamicGridEditorModel.ComponentId))
                    {
                        silverFormComponentBase = surface.FormObject.Root
                                  .GetChildren<SilverFormComponentBase>()
                                  .FirstOrDefault(componentBaseItem =>
                                  {
                                      return componentBaseItem.ComponentId == new Guid(dynamicGridEditorModel.ComponentId);
                                  });
                    }

                    var dataGridControl = silverFormComponentBase as Welnotec.Components.SilverDynamicDataGrid;
                    if (dataGridControl != null)
                    {
                        var data = (List<Dictionary<string, Object>>)dataGridControl.ConsumeDataReturnValue;
                        var arrayData = dataGridControl.TypedContent.gridDataSource;

                        // The index must fall inside both lists, and the edited column must
                        // already exist as a key in the formatted row.
                        if (data == null || arrayData == null || index < 0 || index >= data.Count || index >= arrayData.Count)
                            return;

                        if (string.IsNullOrEmpty(dynamicGridEditorModel.EditingColumnName) || !data[index].ContainsKey(dynamicGridEditorModel.EditingColumnName))
                            return;

                        Object obj = arrayData[index];



                        // The column name must match a writable public property of the source
                        // object's runtime type; otherwise the edit is dropped.
                        PropertyInfo propertyInfo = obj.GetType().GetProperty(dynamicGridEditorModel.EditingColumnName);
                        if (propertyInfo == null || !propertyInfo.CanWrite)
                            return;
                        Type type = TorveNor.Utilities.TypeUtilities.FindTypeByFullName(propertyInfo.PropertyType.ToString(), true);

                        DateTimeFormatInfo customCultureInfo = DateTimeUtilities.GetCurrentDateFormat();

                        Object value = null;
                        string formattedVal = string.Empty;
                        // Blank or whitespace input skips parsing, so SetValue receives null and
                        // the cell is set to an empty string.
                        if (!string.IsNullOrWhiteSpace(dynamicGridEditorModel.EditingColumnValue))
                            if (type.BaseType != null && type.BaseType.FullName == typeof(Enum).ToString())
                            {
                                value = Enum.Parse(type, dynamicGridEditorModel.EditingColumnValue, true);
                                formattedVal = value.ToString();
                            }
                            else if (type == typeof(DateTime) || type == typeof(DateTime?))
                            {
                                List<TorveNor.ServiceLayer.Services.ContextData.DataPair> dataPairs
                                    = new List<TorveNor.ServiceLayer.Services.ContextData.DataPair>();

                                if (dataGridControl.Columns != null)
                                {
                                    foreach (var col in dataGridControl.Columns)
                                    {
                                        if (col.IsDateTime)
                                        {
                                            dataPairs.Add(new TorveNor.ServiceLayer.Services.ContextData.DataPair(col.FieldName, col.DateTimeFormat));
                                        }
                                    }
                                }

                                // The format of the first date-time column is taken, not one
                                // matched to EditingColumnName. With no such column,
                                // EnglishLongDate is used. The chosen format both parses the input
                                // and formats the cell text.
                                TorveNor.ServiceLayer.Services.ContextData.DataPair dataPairDateTime = dataPairs.FirstOrDefault(o => o.OutputValue is TorveNor.Utilities.Data.DateTimeFormat);
                                if (dataPairDateTime != null && dataPairDateTime.OutputValue is TorveNor.Utilities.Data.DateTimeFormat)
                                {
                                    TorveNor.Utilities.Data.DateTimeFormat format = (TorveNor.Utilities.Data.DateTimeFormat)dataPairDateTime.OutputValue;
                                    // ParseExact with a null provider uses the current culture,
                                    // and text that does not fit the format string throws
                                    // FormatException.
                                    value = DateTime.ParseExact(dynamicGridEditorModel.EditingColumnValue, DateTimeUtilities.GetDateTimeFormatString(format, null), null);
                                    formattedVal = DateTimeUtilities.DateTimeFormatting(Convert.ToDateTime(value), format);
                                }
                                else
                                {
                                    value = DateTime.ParseExact(dynamicGridEditorModel.EditingColumnValue, DateTimeUtilities.GetDateTimeFormatString(TorveNor.Utilities.Data.DateTimeFormat.EnglishLongDate, null), null);
                                    formattedVal = DateTimeUtilities.DateTimeFormatting(Convert.ToDateTime(value), TorveNor.Utilities.Data.DateTimeFormat.EnglishLongDate);
                                }
                            }
                            else
                            {
                                // ChangeType converts to the declared property type (the type
                                // under a nullable one) with the current culture. Input that
                                // cannot be converted throws.
                                value = Convert.ChangeType(dynamicGridEditorModel.EditingColumnValue, Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType);
                                formattedVal = value.ToString();
                            }

                        // The parsed value goes to the source object and the formatted text goes
                        // to the matching cell, so the shown value and the object stay in step.
                        propertyInfo.SetValue(obj, value, null);

                        arrayData[index] = obj;
                        data[index][dynamicGridEditorModel.EditingColumnName] = formattedVal;
                    }
                }
            }
        }
    }
}
