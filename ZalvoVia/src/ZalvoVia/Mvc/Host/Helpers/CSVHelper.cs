/*
 * Turns uploaded CSV, XLS or XLSX data into the pieces a grid needs: column names, column
 * settings, row dictionaries and a header string. It also writes edited rows back out as CSV text
 * and checks cells against column validators. GetRowsAndColumnsForCSV reads the text through
 * GetFileData and registers the upload under a dynamic object context.
 * ApplyValidationAndGetInvalidCell depends on IsConvertible, PassesNullChecks and
 * RequiresValueForNull, and it changes the row dictionaries it is given. Column names in colNames
 * sit two places after the cell index, because two fixed leading columns come first.
 */
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Services.Excel;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class CSVHelper
    {
        /// <summary>
        /// Returns a dictionary with the keys "contextId", "ColNames", "columns", "GridRows" and
        /// "headerString". When showHeaders is true, the first line only names the columns.
        /// Otherwise the first line is data, and the columns are named "0", "1" and so on.
        /// </summary>
        public static Dictionary<string, object> GetRowsAndColumnsForCSV(FileData inputData, bool showHeaders, string contextId)
        {
            List<string> colNames = new List<string>();
            List<object> columnProperties = new List<object>();
            string fileContent = string.Empty;
            //gridrow data
            string lineText = Environment.NewLine;
            List<string> headerString = new List<string>();
            Dictionary<string, object> retItem = new Dictionary<string, object>();
            List<Dictionary<string, string>> gridRows = new List<Dictionary<string, string>>();

            fileContent = GetFileData(inputData);

            // Splitting on the environment newline with RemoveEmptyEntries drops blank lines, so
            // they produce no rows.
            string[] splitedStrings = fileContent.Split(new string[] { lineText }, StringSplitOptions.RemoveEmptyEntries);

            if (DynamicObjectContextProvider.IsRegistered(contextId))
            {
                // Any context already registered under this id is dropped before the upload is
                // registered again under the same id, without its "DynamicContextID_" prefix.
                DynamicObjectContextProvider.UnRegisterDynamicObjectContext(contextId.Replace("DynamicContextID_", ""));
            }

            retItem.Add("contextId", DynamicObjectContextProvider.RegisterDynamicObjectContext(inputData, contextId.Replace("DynamicContextID_", "")));

            colNames.Add("FirstColumn");
            columnProperties.Add(new { name = "FirstColumn", label = "", editable = false, edittype = "text", hidedlg = false, hidden = false, resizable = false, sortable = false, search = false, width = 100, @fixed = true });

            //Manually adding second column
            colNames.Add("");
            columnProperties.Add(new { name = "SecondColumn", label = "", editable = true, edittype = "text", hidedlg = false, hidden = false, resizable = false, sortable = false, search = false, width = 20, @fixed = false });

            //regex pattern
            //http://stackoverflow.com/questions/11819267/dealing-with-double-quotes-within-quotes-of-a-csv-file-using-oledb
            Regex CSVParser = new Regex("(?<=,|^)((?:\"\"(?<value>)\"\")|(?:\")(?<value>([^\"]*((\"\")|(\"\".*\"\")?))*)(?:\")|(?<value>[^,]*))");

            for (int i = 0; i < splitedStrings.Length; ++i)
            {
                var dataRow = new Dictionary<string, string>();
                
                var rowContent = splitedStrings[i];
                MatchCollection mCollection = CSVParser.Matches(rowContent);
                // A doubled quote inside a field becomes one quote, so the field "a""b" gives a"b.
                string[] cellArray = mCollection.Cast<Match>().Select(m => m.Groups["value"].Value.Replace("\"\"", "\"")).ToArray();

                for (int j = 0; j < cellArray.Length; ++j)
                {
                    if (!showHeaders && i == 0)
                    {
                        colNames.Add(j.ToString());
                        columnProperties.Add(new { name = j.ToString(), label = j.ToString(), editable = true, edittype = "text", hidden = false, resizable = false, sortable = false, search = false, width = 100, @fixed = false });
                        // The j + 2 offset skips FirstColumn and the blank second column, so cell
                        // 0 is stored under the name "0".
                        dataRow[colNames[j + 2]] = cellArray[j];
                    }
                    else if (showHeaders && i == 0)
                    {
                        // The duplicate check runs on the raw header text, before whitespace is
                        // removed. For the header line A,A, the second column gets the name "1"
                        // and a blank entry in headerString.
                        if (colNames.Contains(cellArray[j]))
                        {
                            headerString.Add(" ");
                            colNames.Add(j.ToString());
                            columnProperties.Add(new { name = j, label = j, editable = true, edittype = "text", hidden = false, resizable = false, sortable = false, search = false, width = 100, @fixed = false });
                        }
                        else
                        {
                            headerString.Add(cellArray[j]);
                            // Column names lose all whitespace, while headerString keeps the text
                            // as given. For example, "First Name" becomes the column "FirstName"
                            // but stays "First Name" in the header string.
                            cellArray[j] = Regex.Replace(cellArray[j], @"\s+", "");
                            colNames.Add(cellArray[j]);
                            columnProperties.Add(new { name = cellArray[j], label = cellArray[j], editable = true, edittype = "text", hidden = false, resizable = false, sortable = false, search = false, width = 100, @fixed = false });
                        }
                    }
                    else
                    {
                        // When the column's key is already in this row, the cell is stored under a
                        // new key instead. That key is the earlier cell's value plus a space, with
                        // one more space added for each matching key found in a single pass.
                        if (dataRow.Keys.Contains(colNames[j + 2]))
                        {
                            string colKey = string.Empty;
                            colKey = dataRow[colNames[j + 2]] + " ";
                            foreach (string key in dataRow.Keys)
                            {
                                if (string.Equals(key, (colKey)))
                                {
                                    colKey += " ";
                                }
                            }
                            dataRow[colKey] = cellArray[j];
                        }
                        else
                        {
                            dataRow[colNames[j + 2]] = cellArray[j];
                        }
                    }
                }
                // In header mode the first line adds no entries, so it never becomes a grid row.
                if (dataRow.Count > 0)
                {
                    gridRows.Add(dataRow);
                }
            }

            //Added extra last column
            colNames.Add("");
            // A trailing column that cannot be edited closes the column list, and it is formatted
            // as a float with one decimal place.
            columnProperties.Add(new { name = "_lastColumn", label = "", editable = false, edittype = "text", hidden = false, align = "left", formatter = "float", resizable = false, sortable = false, search = false, formatoptions = "{ defaultValue: '1', decimalSeparator: '.', decimalPlaces: 1}", @fixed = false });

            retItem.Add("ColNames", colNames);
            retItem.Add("columns", columnProperties);
            retItem.Add("GridRows", gridRows);
            retItem.Add("headerString", string.Join(",", headerString));
            return retItem;
        }

        /// <summary>
        /// CSV bytes are read as UTF-8. XLS and XLSX are converted to CSV text by the Excel service
        /// under the current user context. Every other file type gives an empty string. All type
        /// checks ignore case.
        /// </summary>
        public static string GetFileData(FileData inputData)
        {
            string fileContent = string.Empty;
            if (string.Compare(inputData.FileType, ExcelFileType.Csv.ToString(), true) == 0)
            {
                fileContent = Encoding.UTF8.GetString(inputData.Contents, 0, inputData.Contents.Length);
            }
            else
            {
                ExcelServiceClient client = new ExcelServiceClient();
                if (string.Compare(inputData.FileType, "xls", true) == 0)
                {
                    fileContent = client.ExcelToCsv(ContextHolder.GetCurrentUserContext(), inputData.Contents, ExcelFileType.Xls);
                }
                else if (string.Compare(inputData.FileType, "xlsx", true) == 0)
                {
                    fileContent = client.ExcelToCsv(ContextHolder.GetCurrentUserContext(), inputData.Contents, ExcelFileType.Xlsx);
                }
            }
            return fileContent;
        }

        /// <summary>
        /// Writes each row's values in the dictionary's own order, joined by commas, with a line
        /// break between rows but none after the last. A null list gives an empty string, and a
        /// null value gives an empty field.
        /// </summary>
        public static string ParseDataAndCreateCSV(List<Dictionary<string, string>> finalData)
        {
            StringBuilder sb = new StringBuilder();

            if (finalData != null)
            {
                for (int i = 0; i < finalData.Count; ++i)
                {
                    int k = 0;
                    foreach (KeyValuePair<string, string> kvPair in finalData[i])
                    {
                        string val = kvPair.Value;
                        bool addQuotes = false;
                        if (val != null)
                        {
                            // A value is wrapped in quotes if it holds a comma or both starts and
                            // ends with a quote. For example, x,y becomes "x,y", while a"b is not
                            // wrapped and becomes a""b.
                            if (val.Contains(",") || val.StartsWith("\"") && val.EndsWith("\""))
                            {
                                addQuotes = true;
                                sb.Append('"');
                            }
                            foreach (char c in val)
                            {
                                if (c == '\"')
                                {
                                    sb.Append('\"');
                                }
                                sb.Append(c);
                            }
                        }
                        if (addQuotes)
                        {
                            sb.Append('"');
                        }
                        if (k != finalData[i].Count() - 1)
                            sb.Append(",");
                        k++;
                    }
                    if (i != finalData.Count() - 1)
                        sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Validators look up cells by column index, using the index as a string key, so the rows
        /// must use numeric column names such as "0" and "1". Cell positions are returned as (row,
        /// column) pairs, and GridData is the same list, including any defaults filled in.
        /// </summary>
        public static Dictionary<string, object> ApplyValidationAndGetInvalidCell(List<Dictionary<string, string>> gridRows, ValidationDescriptionModel validationDescriptionModel)
        {
            Dictionary<string, object> retItem = new Dictionary<string, object>();
            List<KeyValuePair<int, int>> invalidCell = new List<KeyValuePair<int, int>>();
            List<KeyValuePair<int, int>> validCell = new List<KeyValuePair<int, int>>();

            if (gridRows != null)
            {
                for (int i = 0; i < gridRows.Count; i++)
                {
                    if (validationDescriptionModel.Validators != null && validationDescriptionModel.Validators.Count > 0)
                    {
                        Dictionary<string, string> colDataDict = gridRows[i];
                        foreach (var colValidator in validationDescriptionModel.Validators)
                        {   // no value retrieved for column, next
                            // A validator whose column index is not below the row's cell count is
                            // skipped, so that cell is counted neither valid nor invalid.
                            if (colDataDict.Count <= colValidator.Column) { continue; }

                            KeyValuePair<int, int> cellDataKvp = new KeyValuePair<int, int>(i, colValidator.Column);
                            string value = colDataDict[colValidator.Column.ToString()];

                            // An empty cell takes the validator's default before it is checked, so
                            // the stored data holds the default too.
                            if(RequiresValueForNull(colValidator.DefaultValueIfNull, value))
                            {
                                gridRows[i][colValidator.Column.ToString()] = colValidator.DefaultValueIfNull;
                                value = gridRows[i][colValidator.Column.ToString()] = colValidator.DefaultValueIfNull;
                            }
                            if (!IsConvertible(colValidator.TypeExpected, value) || !PassesNullChecks(colValidator.NullsAllowed, value))
                            {
                                invalidCell.Add(cellDataKvp);
                            }
                            else
                            {
                                validCell.Add(cellDataKvp);
                            }
                        }
                    }
                    // Columns beyond the expected count are marked invalid.
                    if (validationDescriptionModel.ColumnsExpected != 0 && gridRows[i].Count > validationDescriptionModel.ColumnsExpected)
                    {
                        // Every key is parsed as an integer here. Each column at or past
                        // ColumnsExpected is flagged, so with ColumnsExpected = 3, the keys "3"
                        // and "4" are added as invalid.
                        foreach(var colName in gridRows[i].Where(c=>int.Parse(c.Key) >= validationDescriptionModel.ColumnsExpected).Select(c=>c.Key))
                            invalidCell.Add(new KeyValuePair<int, int>(i, int.Parse(colName)));
                    }

                }
            }
            retItem.Add("ValidCells", validCell);
            retItem.Add("InvalidCells", invalidCell);
            retItem.Add("GridData", gridRows);

            return retItem;
        }

        /// <summary>
        /// Any text other than the five listed names, null included, falls back to String.
        /// </summary>
        public static CSVValidationType GetTypExpected(string typExpected)
        {
            switch (typExpected)
            {
                case "String": return CSVValidationType.String;
                case "Boolean": return CSVValidationType.Boolean;
                case "Float": return CSVValidationType.Float;
                case "Integer": return CSVValidationType.Integer;
                case "DateTime": return CSVValidationType.DateTime;
                default: return CSVValidationType.String;
            }
        }

        /// <summary>
        /// String accepts everything. The other types pass only if the value parses with the
        /// matching TryParse, which uses the current culture. An undefined enum value fails.
        /// </summary>
        public static bool IsConvertible(CSVValidationType typeExpected, string value)
        {
            switch (typeExpected)
            {
                case CSVValidationType.String:      return true;
                case CSVValidationType.Boolean:
                    {
                        bool b;
                        return bool.TryParse(value, out b);
                    }
                case CSVValidationType.Float:
                    {
                        float f;
                        return float.TryParse(value, out f);
                    }
                case CSVValidationType.Integer:
                    {
                        int i;
                        return int.TryParse(value, out i);
                    }
                case CSVValidationType.DateTime:
                    {
                        DateTime t;
                        return DateTime.TryParse(value, out t);
                    }
                default:                            return false;
            }
        }

        /// <summary>
        /// A cell fails only when nulls are explicitly not allowed and the value is the empty
        /// string. When nullsAllowed is null, or the value itself is null, the check passes.
        /// </summary>
        public static bool PassesNullChecks(bool? nullsAllowed, string value)
        {
            if (nullsAllowed == false && nullsAllowed != null && value == string.Empty) return false;
            return true;
        }

        /// <summary>
        /// A default applies only when the cell is exactly the empty string and the default is not.
        /// </summary>
        public static bool RequiresValueForNull(string defaultValue, string value)
        {
            if (value == string.Empty && defaultValue != string.Empty) return true;
            return false;
        }
    }
}
