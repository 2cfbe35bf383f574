/*
 * Handles a CSV grid editor whose state lives in DynamicObjectContextProvider under context keys,
 * with the "DynamicContextID_" prefix stripped before each registration. DataForCSVGrid reads an
 * upload and records its name and extension. It then calls getCSVGridDataForSelectedFile, which
 * parses the file with CSVHelper, validates the rows and registers the row list under contextId.
 * PerformCSVOperation later fetches that registered list, edits it in place and returns fresh
 * validation results. UpdateDynamicCheckBoxListSelection registers the items of a registered array
 * that are picked by index strings. Every registration first unregisters the same key, so a key
 * holds only the latest value.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TorveNor;
using TorveNor.Data;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor.ServiceLayer.Utilities;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Helpers;
using System.Data;
using TorveNor.Data.DataTypes;
using System.Data.SqlClient;
using System.Net.Mime;
using System.Net.Mail;
using System.IO;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
	public partial class FormController : Controller
	{
		/// <summary>
		/// Turns a comma-separated list of indexes into a selection from the object registered
		/// under dataContextId. It stores that selection under selDynamicItemsContextId: one item
		/// when isMultiple is false, otherwise a typed array.
		/// </summary>
		public void UpdateDynamicCheckBoxListSelection(string selList, string dataContextId, string selDynamicItemsContextId, bool isMultiple = true)
		{
			if (string.IsNullOrEmpty(selList))
			{
				// An empty list clears the selection by registering null under the target key.
				DynamicObjectContextProvider.UnRegisterDynamicObjectContext(selDynamicItemsContextId.Replace("DynamicContextID_", ""));
				DynamicObjectContextProvider.RegisterDynamicObjectContext(null, selDynamicItemsContextId.Replace("DynamicContextID_", ""));
			}
			else
			{
				var dynamicItems = DynamicObjectContextProvider.GetRegisteredObject(dataContextId);
				string[] selectedItems;
				var splitList = new List<string>();
				if (!string.IsNullOrEmpty(selList))
					splitList.AddRange(selList.Replace(" ", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList());
				selectedItems = splitList.ToArray();
				if (selectedItems.Length == 1)
				{
					if (selectedItems[0] == string.Empty)
					{
						Array.Resize(ref selectedItems, 0);
					}
				}

				if (dynamicItems != null)
				{
					if (!isMultiple)
					{
						// foundItem stays a bare object if no index matches, and that object is
						// what gets registered.
						dynamic foundItem = new object();
						// Each valid index overwrites foundItem, so the last one wins: "2,0" on a
						// three-item array selects item 0.
						for (int i = 0; i < selectedItems.Length; i++)
						{
							try
							{
								if (dynamicItems is Array)
								{
									// Non-numeric entries throw FormatException and are skipped;
									// non-array sources never set foundItem.
									int index = Convert.ToInt32(selectedItems[i]);
									if (index >= 0 && index < ((Array)dynamicItems).Length) foundItem = ((dynamic)dynamicItems)[index];
								}
							}
							catch (FormatException)
							{
								//do nothing since this is invalid
							}
						}

						DynamicObjectContextProvider.UnRegisterDynamicObjectContext(selDynamicItemsContextId.Replace("DynamicContextID_", ""));
						DynamicObjectContextProvider.RegisterDynamicObjectContext(foundItem, selDynamicItemsContextId.Replace("DynamicContextID_", ""));
					}
					else
					{
						int itemCount = ((Array)dynamicItems).Length;
						// Out-of-range indexes are dropped and the rest sorted; duplicates are
						// kept. With four items, "3,0,9" gives [0,3]. Non-numeric entries are not
						// caught here.
						List<int> targetItems = selectedItems.Select(s => Convert.ToInt32(s)).Where(id => id >= 0 && id < itemCount).OrderBy(s => s).ToList();
						// The element type is used so the registered subset is an array of the
						// same type as the source.
						Type internalType = ((Array)dynamicItems).GetType().GetElementType();
						// Stays null when no index survives, and null is then registered.
						Array foundItem = null;
						if (targetItems.Any())
						{
							foundItem = Array.CreateInstance(internalType, targetItems.Count);
							int j = 0;
							foreach (int s in targetItems)
							{
								foundItem.SetValue(((Array)dynamicItems).GetValue(s), j);
								j++;
							}
						}
						DynamicObjectContextProvider.UnRegisterDynamicObjectContext(selDynamicItemsContextId.Replace("DynamicContextID_", ""));
						DynamicObjectContextProvider.RegisterDynamicObjectContext(foundItem, selDynamicItemsContextId.Replace("DynamicContextID_", ""));
					}
				}
			}
		}

		/// <summary>
		/// Accepts an upload, registers its file name and extension under their context keys, and
		/// returns the parsed grid with validation data as JSON.
		/// </summary>
		public ActionResult DataForCSVGrid(string showHeaders, string contextId, string fileNameId, string fileTypeId, string ValidationModel)
		{
			FileData file = null;
			byte[] fileBytes = null;
			string fileName = string.Empty;
			// Without a qqfile parameter the first multipart file is read; with it, the raw
			// request body is the file and qqfile is its name.
			if (string.IsNullOrEmpty(Request["qqfile"]))
			{
				var postedFile = Request.Files[0];
				var memoryStream = new MemoryStream();
				postedFile.InputStream.CopyTo(memoryStream);
				fileBytes = memoryStream.ToArray();
				// FileData gets the name without any client path, but fileName, which is
				// registered, keeps the posted name as sent.
				file = new FileData(Path.GetFileName(postedFile.FileName), fileBytes);
				fileName = postedFile.FileName;
			}
			else
			{
				fileName = Request["qqfile"];
				var memoryStream = new MemoryStream();
				Request.InputStream.CopyTo(memoryStream);
				fileBytes = memoryStream.ToArray();
				file = new FileData(fileName, fileBytes);
			}
			DynamicObjectContextProvider.UnRegisterDynamicObjectContext(fileNameId.Replace("DynamicContextID_", ""));
			DynamicObjectContextProvider.RegisterDynamicObjectContext(fileName, fileNameId.Replace("DynamicContextID_", ""));
			// The extension is the text after the last dot: "data.v2.csv" gives "csv", and a name
			// without a dot is returned whole.
			var splitByDotFileName = fileName.Split('.').ToList();
			var fileType = splitByDotFileName.LastOrDefault();
			DynamicObjectContextProvider.UnRegisterDynamicObjectContext(fileTypeId.Replace("DynamicContextID_", ""));
			DynamicObjectContextProvider.RegisterDynamicObjectContext(fileType, fileTypeId.Replace("DynamicContextID_", ""));
			return new JsonResult()
			{
				Data = getCSVGridDataForSelectedFile(file, showHeaders, contextId, ValidationModel),
				ContentType = "text/html"
			};
		}

		/// <summary>
		/// Parses the file and copies column names, column definitions and the header string into
		/// the result when they have the expected types. It then validates the rows and registers
		/// them under contextId for later edits.
		/// </summary>
		public Dictionary<string, object> getCSVGridDataForSelectedFile(FileData file, string showHeaders, string contextId, string ValidationModel)
		{
			// Headers are used only when showHeaders is exactly "True".
			var csvData = CSVHelper.GetRowsAndColumnsForCSV(file, showHeaders == "True", contextId);
			Dictionary<string, object> returnData = new Dictionary<string, object>();
			if (csvData["ColNames"] is List<string>)
				returnData.Add("ColNames", csvData["ColNames"] as List<string>);
			if (csvData["columns"] is List<object>)
				returnData.Add("columns", csvData["columns"] as List<object>);

			List<Dictionary<string, string>> gridRows = csvData["GridRows"] as List<Dictionary<string, string>>;
			string headerString = csvData["headerString"] as string;

			// A missing or blank header string is returned as an empty string.
			returnData.Add("headerString", string.IsNullOrWhiteSpace(headerString) ? string.Empty : headerString);

			JavaScriptSerializer ser = new JavaScriptSerializer();
			// ValidationModel is JSON text describing the rules the rows are checked against.
			var validationDescriptionModel = ser.Deserialize<ValidationDescriptionModel>(ValidationModel);
			var validationData = CSVHelper.ApplyValidationAndGetInvalidCell(gridRows, validationDescriptionModel);

			returnData.Add("ValidationData", validationData);
			DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", ""));
			// This list object is the one PerformCSVOperation later fetches and edits in place.
			DynamicObjectContextProvider.RegisterDynamicObjectContext(gridRows, contextId.Replace("DynamicContextID_", ""));

			return returnData;
		}

		/// <summary>
		/// Applies one edit action to the registered grid rows and returns the validation result
		/// for the edited grid.
		/// </summary>
		public ActionResult PerformCSVOperation(string action, string selectedRowId, string SelectedColId, string contextId, string newCellValue, string ValidationModel)
		{
			Dictionary<string, object> returnData = new Dictionary<string, object>();
			JavaScriptSerializer ser = new JavaScriptSerializer();
			var validationDescriptionModel = ser.Deserialize<ValidationDescriptionModel>(ValidationModel);
			dynamic currentContextGridData = DynamicObjectContextProvider.GetRegisteredObject(contextId);
			if (currentContextGridData != null)
			{
				List<Dictionary<string, string>> gridRows = currentContextGridData as List<Dictionary<string, string>>;
				if (gridRows != null)
				{
					// selectedRowId is 1-based, so "1" maps to index 0; the column index is
					// 0-based.
					var selectedRow = Convert.ToInt32(selectedRowId) - 1;
					var selectedCol = Convert.ToInt32(SelectedColId);
					// An out-of-range row skips the edit and only revalidates.
					if (selectedRow < 0 || selectedRow >= gridRows.Count)
					{
						return Json(CSVHelper.ApplyValidationAndGetInvalidCell(gridRows, validationDescriptionModel));
					}
					var selectedRowData = gridRows.ElementAt(selectedRow);
					// Column order comes from the key order of the selected row's dictionary.
					var gridColumnNames = new List<string>(selectedRowData.Keys);
					bool colInRange = selectedCol >= 0 && selectedCol < gridColumnNames.Count;
					int i = 0;
					switch (action)
					{
						case "delete":
							if (gridRows.Count > Convert.ToInt32(selectedRowId) - 1)
							{
								gridRows.RemoveAt(Convert.ToInt32(selectedRowId) - 1);
							}
							break;
						case "moveUp":
							// A non-blank newCellValue holds a pending cell edit, saved before the
							// row moves.
							if (!string.IsNullOrWhiteSpace(newCellValue) && colInRange)
							{
								selectedRowData[gridColumnNames[selectedCol]] = newCellValue;
							}
							if (selectedRow > 0)
							{
								// Swap by insert then remove: [A,B,C] with B selected becomes
								// [B,A,B,C], then removing index 2 gives [B,A,C].
								gridRows.Insert(selectedRow - 1, gridRows.ElementAt(selectedRow));
								gridRows.RemoveAt(selectedRow + 1);
							}
							break;
						case "moveDown":
							if (!string.IsNullOrWhiteSpace(newCellValue) && colInRange)
							{
								selectedRowData[gridColumnNames[selectedCol]] = newCellValue;
							}
							if (selectedRow + 1 < gridRows.Count)
							{
								// [A,B,C] with A selected inserts B at 0 to give [B,A,B,C], then
								// removing index 2 gives [B,A,C].
								gridRows.Insert(selectedRow, gridRows.ElementAt(selectedRow + 1));
								gridRows.RemoveAt(selectedRow + 2);
							}
							break;
						case "insertBefore":
							if (!string.IsNullOrWhiteSpace(newCellValue) && colInRange)
							{
								selectedRowData[gridColumnNames[selectedCol]] = newCellValue;
							}
							var newRowDataBefore = new Dictionary<string, string>();
							// A new row copies the first row's keys, each with an empty value.
							foreach (var colValue in gridRows.ElementAt(0).Keys)
							{
								var col = colValue;
								newRowDataBefore.Add(col, string.Empty);
							}
							// Inserting at the selected index pushes the selected row down one
							// place.
							gridRows.Insert(selectedRow, newRowDataBefore);
							break;
						case "insertAfter":
							if (!string.IsNullOrWhiteSpace(newCellValue) && colInRange)
							{
								selectedRowData[gridColumnNames[selectedCol]] = newCellValue;
							}
							var newRowDataAfter = new Dictionary<string, string>();
							foreach (var colValue in gridRows.ElementAt(0).Keys)
							{
								var col = colValue;
								newRowDataAfter.Add(col, string.Empty);
							}
							gridRows.Insert(selectedRow + 1, newRowDataAfter);
							break;
						case "Merge":
							if (!colInRange)
							{
								break;
							}
							if (!string.IsNullOrWhiteSpace(newCellValue))
							{
								selectedRowData[gridColumnNames[selectedCol]] = newCellValue;
							}
							// Merge appends the cell to its left neighbour with a comma and shifts
							// later cells left, blanking the last. [a,b,c,d] at column 1 becomes
							// ["a,b",c,d,""]; column 0 is left unmerged.
							var colData = selectedRowData[gridColumnNames[selectedCol]];
							if (!((selectedCol - 1) < 0))
							{
								selectedRowData[gridColumnNames[selectedCol - 1]] = selectedRowData[gridColumnNames[selectedCol - 1]] + "," + colData;
								for (i = selectedCol; gridColumnNames.Count > (i + 1); i++)
								{
									selectedRowData[gridColumnNames[i]] = selectedRowData[gridColumnNames[i + 1]];
								}
								selectedRowData[gridColumnNames[i]] = string.Empty;
							}
							break;
						case "UpdateCellValue":
							if (colInRange)
							{
								selectedRowData[gridColumnNames[selectedCol]] = newCellValue;
							}
							break;
						case "Split":
							if (!colInRange)
							{
								break;
							}
							if (!string.IsNullOrWhiteSpace(newCellValue))
							{
								selectedRowData[gridColumnNames[selectedCol]] = newCellValue;
							}
							// The count of 2 splits only at the first "|~|": "x|~|y|~|z" gives
							// ["x","y|~|z"], so the loop yields at most one remainder.
							var splitColData = selectedRowData[gridColumnNames[selectedCol]].Split(new[] { "|~|" }, 2, StringSplitOptions.None);
							var newCellValueFromSplit = string.Empty;
							if (splitColData.Length > 1)
							{
								for (i = 1; i < splitColData.Length; i++)
								{
									if (string.IsNullOrEmpty(newCellValueFromSplit))
									{
										newCellValueFromSplit = splitColData[i];
									}
									else
									{
										newCellValueFromSplit = newCellValueFromSplit + "," + splitColData[i];
									}
								}
							}
							selectedRowData[gridColumnNames[selectedCol]] = splitColData[0];
							// Cells after the selected one shift right, overwriting the last
							// column's old value. The remainder then fills the next cell:
							// [a,"x|~|y",c] at column 1 becomes [a,x,y].
							for (i = (gridColumnNames.Count - 1); i > (selectedCol); i--)
							{
								selectedRowData[gridColumnNames[i]] = selectedRowData[gridColumnNames[i - 1]];
							}
							if (gridColumnNames.Count > (selectedCol + 1))
							{
								selectedRowData[gridColumnNames[selectedCol + 1]] = newCellValueFromSplit;
							}
							break;
						// Unknown actions leave the rows unchanged but still revalidate.
						default:
							break;
					}
					returnData = CSVHelper.ApplyValidationAndGetInvalidCell(gridRows, validationDescriptionModel);
				}
				// returnData stays empty when the registered object is not a list of string
				// dictionaries.
				return Json(returnData);
			}
			// Null is returned when nothing is registered under contextId.
			return null;
		}
	}

}
