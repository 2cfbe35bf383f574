/*
 * Builds the server-side data for an HTML report grid from client-supplied sort, group and filter
 * strings. updateReportConfiguration merges those strings into a report view configuration taken
 * from a cached context. UpdateReportViewerCache re-stores a refreshed context and keeps the
 * viewer part of the entry it replaces. GetComputedRows turns the result rows into dictionaries of
 * formatted display values and adds an id, actions and preview to each kept row. It also collects
 * cell and row colors keyed by that id, and drops rows that fail the search or column filters.
 * GetSortedRows then orders those dictionaries, putting grouped columns ahead of other sort keys.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web.Security;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities.Data;
using ZalvoVia.Mvc.Host.Controllers;
using System.Data;
using TorveNor.Design.Report;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.Utilities;
using TorveNor.Data.DataTypes;
using System.Collections.Generic;
using System.Web.WebPages;
using ZalvoVia.Mvc.Host.Models;
using System.Globalization;
using System.Web.Hosting;
using System.Runtime.Serialization;
using System.Web;
using Newtonsoft.Json;
using DateTimeFormat = TorveNor.Utilities.Data.DateTimeFormat;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {

        /// <summary>
        /// Returns the configuration of the report's cached context with the client's sort, group
        /// and filter state applied, or a new empty configuration when no context or configuration
        /// is found. sortingOptions is a comma list of "column@asc" or "column@desc",
        /// groupingOPtions is a comma list of column names, and filteringOptions is a comma list of
        /// "column||text".
        /// </summary>
        public ReportViewConfiguration updateReportConfiguration(string reportId, string contextId, string folderId, string sortingOptions, string groupingOPtions, string filteringOptions, bool isDrill = false)
        {
            ReportViewConfiguration config = new ReportViewConfiguration();
            //Check cache
            ReportViewContext ReportContext = GetStoredReportContext(reportId, folderId, isDrill);

            // A context stored under contextId in the control data cache takes precedence over the
            // one found by report, folder and drill flag. If that cache entry or its model is
            // missing, the earlier lookup stands.
            if (!string.IsNullOrEmpty(contextId))
            {
                var data = ControlDataCache.GetControlData(contextId);
                if (data != null)
                {
                    var info = (ReportContextInfo)data.Model;
                    if (info != null)
                    {
                        ReportContext = info.ReportViewContext;
                    }
                }
            }
            // Only a non-null configuration replaces the new one, so config is never null from
            // here on.
            if (ReportContext != null)
                if (ReportContext.Configuration != null)
                    config = ReportContext.Configuration;

            List<DataPair> filterpair = new List<DataPair>();

            // Assinging all the client column filters

            if (!string.IsNullOrWhiteSpace(filteringOptions))
            {
                // Each entry is expected to hold "||". The text after it becomes the filter for
                // the column named before it, e.g. "Status||open" filters Status by "open".
                var filters = filteringOptions.Split(',');
                foreach (var filter in filters)
                {
                    var finalFilter = filter.Split(new string[] { "||" }, StringSplitOptions.None);
                    var data = new DataPair();
                    data.Name = finalFilter[0];
                    data.OutputValue = finalFilter[1];
                    filterpair.Add(data);
                }
            }

            //Assining Grouping By options to the config
            var grp = new List<string>();

            //Assining Sorting options to the config

            var sortng = new List<string>();

            if (!string.IsNullOrEmpty(groupingOPtions))
            {
                var arr = groupingOPtions.Split(',');
                foreach (var o in arr)
                {
                    grp.Add(o);
                }
            }

            var sortByDatta = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(sortingOptions))
            {
                var strArr = sortingOptions.Split(',');
                foreach (var s in strArr)
                {
                    // Only the first direction given for a column is kept, e.g.
                    // "Name@asc,Name@desc" records Name ascending once. sortng keeps the columns
                    // in the order they were given.
                    var tokens = s.Split('@');
                    if(!sortByDatta.ContainsKey(tokens[0]))
                    {
                        sortng.Add(tokens[0]);
                        sortByDatta.Add(tokens[0], tokens[1]); 
                    }
                    
                }
            }

            if (config != null)
                if (config.Columns != null)
                    foreach (var col in config.Columns)
                    {
                        // Columns absent from the sort list get a default pair whose Value is
                        // null, so neither branch runs and their previous SortingOrder is left as
                        // it was.
                        var direction = sortByDatta.FirstOrDefault(a => a.Key == col.ColumnName);
                        #region ASC/DESC Logic
                        if (direction.Value == "asc")
                        {
                            col.SortingOrder = SortOrder.Ascending;
                        }
                        else if (direction.Value == "desc")
                        {
                            col.SortingOrder = SortOrder.Descending;
                        }
                        #endregion
                        // Unlike sorting, filtering is reset: a column with no client filter has
                        // its FilterText cleared.
                        var filter = filterpair.FirstOrDefault(pair => pair.Name == col.ColumnName);
                        if (filter != null)
                        {
                            col.FilterText = (string)filter.OutputValue;
                        }
                        else
                        {
                            col.FilterText = null;
                        }
                    }


            // Pairs each group with each sort column and keeps the group name when it contains the
            // sort column name as a substring, e.g. groups ["Region"] and sorts
            // ["Amount","Region"] yield "Region".
            var matching = grp.SelectMany(a => sortng, (groupName, sortName) => new { groupName, sortName }).Where(a => a.groupName.Contains(a.sortName)).Select(a => a.groupName);


            if (grp.Count == 0)
            {
                config.Sorts = sortng.ToArray();
            }
            else
            {
                // Union puts the matched groups first and drops duplicates, so the example gives
                // Sorts ["Region","Amount"]. A group matched by several sort names appears only
                // once.
                config.Sorts = matching.Union(sortng).ToArray();
            }

            config.Groups = grp.ToArray();

            return config;
        }
        /// <summary>
        /// Wraps the refreshed context in a new ReportContextInfo and stores it under the context's
        /// own ContextId, which need not equal reportContextId. Returns null for a null context
        /// without touching the cache.
        /// </summary>
        public ReportContextInfo UpdateReportViewerCache(string folderId, string reportContextId, ReportViewContext reportViewContext)
        {
            if (reportViewContext == null) return null;
            // Refresh the report Viewer Context
            // try to get the report Viewer Info from the Silverlight Part
            ReportContextInfo ReportViewerInfo = new ReportContextInfo(reportViewContext);

            // When an entry exists under reportContextId, its viewer part is carried over so the
            // refresh does not lose it.
            var control = ControlDataCache.GetControlData(reportContextId);
            if (control != null)
            {
                var pSilverPart = (ReportContextInfo)control.Model;
                ReportViewerInfo.ReportViewerSilverPart = pSilverPart.ReportViewerSilverPart;

            }

            ControlDataCache.Store(ReportViewerInfo.ReportViewContext.ContextId, new ControlDataModel() { Model = ReportViewerInfo, FolderId = folderId });
            return ReportViewerInfo;
        }

        /// <summary>
        /// Maps a NumberFormat to a composite format string that wraps the matching standard .NET
        /// specifier, e.g. Currency gives "{0:C}". Any other value returns null.
        /// </summary>
        public string GetNumberFormatString(NumberFormat numberFormat)
        {
            string fs = null;

            if (numberFormat == NumberFormat.General)
                fs = "G";
            else if (numberFormat == NumberFormat.Currency)
                fs = "C";
            else if (numberFormat == NumberFormat.Decimal)
                fs = "F";
            else if (numberFormat == NumberFormat.Number)
                fs = "N";
            else if (numberFormat == NumberFormat.Percent)
                fs = "P";

            // Doubled braces are literal, so "{{0:{0}}}" with "P" becomes "{0:P}".
            return fs != null ? string.Format("{{0:{0}}}", fs) : fs;
        }

        /// <summary>
        /// Applies filterByData to the report's column filters, then builds rows, per-cell colors
        /// and per-row colors from report.ReportViewResult. filterByData uses the same
        /// "column||text" comma format as updateReportConfiguration.
        /// </summary>
        public void GetComputedRows(ReportViewContext report, string instanceId,
            out List<Dictionary<string, object>> rows,
            out List<ReportViewerCellColoring> columnColoring,
            out List<ReportViewerCellColoring> rowColoring,
            string searchFilter = "", string filterByData = "")
        {
            var filterpair = new List<DataPair>();
            if (!string.IsNullOrWhiteSpace(filterByData))
            {
                var filters = filterByData.Split(',');
                foreach (var filter in filters)
                {
                    var finalFilter = filter.Split(new string[] { "||" }, StringSplitOptions.None);
                    var data = new DataPair();
                    data.Name = finalFilter[0];
                    data.OutputValue = finalFilter[1];
                    filterpair.Add(data);
                }
            }
            // Filter text is written onto the report's columns, so columns not named in
            // filterByData lose any filter they had.
            if (report.Configuration != null)
                if (report.Configuration.Columns != null)
                    foreach (var col in report.Configuration.Columns)
                    {
                        var filter = filterpair.FirstOrDefault(pair => pair.Name == col.ColumnName);
                        if (filter != null)
                            col.FilterText = (string)filter.OutputValue;
                        else col.FilterText = null;
                    }

            rows = new List<Dictionary<string, object>>();
            columnColoring = new List<ReportViewerCellColoring>();
            rowColoring = new List<ReportViewerCellColoring>();
            // counter counts every result row, including rows later filtered out, so fallback ids
            // reflect the row's position in the full result.
            int counter = 0;
            foreach (ReportRow row in report.ReportViewResult.Rows)
            {
                counter++;
                bool matchesSearch;
                // Only the empty string bypasses FilterRows; a null searchFilter is passed on to
                // it.
                if (searchFilter == "")
                {
                    matchesSearch = true;
                }
                else
                {
                    matchesSearch = FilterRows(row, report.Configuration.Columns, searchFilter);
                }
                var rowData = new Dictionary<string, object>();
                // Set to false by the first column filter a value fails. The row is then left out
                // of rows and of both color lists.
                bool matchesColumnFilters = true;
                if (matchesSearch)
                {
                    foreach (var pair in row.Data)
                    {
                        #region Filterin Columns
                        // A data pair may have no column with the same name, in which case col is
                        // null and the value is shown without column formatting.
                        var col = report.Configuration.Columns.FirstOrDefault(c => c.ColumnName == pair.Name);

                        // TypeUtilities resolves the column's type from its full name. A null
                        // type, or no matching column, sends the value to the non-numeric path
                        // below.
                        Type type = col != null ? TypeUtilities.FindTypeByFullName(col.FullTypeName, true) : null; // get column type
                        if (type != null && TorveNor.Utilities.Data.FormatUtilities.IsNumber(type))
                        {
                            // Clone gives a writable copy of the user's culture, so the digit and
                            // separator changes below neither fail on a read-only culture nor
                            // alter the cached one.
                            var userCulture = (CultureInfo)UserSpecificCache.GetUserCulture().Clone();
                            var format = "";
                            // Number, and Decimal limited to the specified options, use the
                            // helper's format string. Every other numeric format, Currency and
                            // Percent included, is shown with "{0:N}".
                            if (col.NumberFormat == NumberFormat.Number ||
                                (col.NumberFormat == NumberFormat.Decimal &&
                                col.FormatOptions == NumberFormatOptions.OnlySpecified))
                                format = TorveNor.Utilities.Data.CultureHelper.GetNumberFormatString(col.NumberFormat);
                            else
                            {
                                format = "{0:N}";
                            }

                            // With OnlySpecified, the column's decimals and separator apply, e.g.
                            // 1234.5 with Decimals 2 and separator "," under "{0:N}" gives
                            // "1,234.50". Otherwise portal settings apply only when the portal is
                            // the number format source; if not, the user culture's defaults stand.
                            if (col.FormatOptions == NumberFormatOptions.OnlySpecified)
                            {
                                userCulture.NumberFormat.NumberDecimalDigits = col.Decimals;
                                userCulture.NumberFormat.NumberGroupSeparator = col.NumberGroupSeparator ?? string.Empty;
                            }
                            else
                            {
                                PortalSettings settings = ServerCache.GetPortalSettings();
                                if (settings.NumberFormatSource == NumberFormatSource.PortalSettings)
                                {
                                    userCulture.NumberFormat.NumberDecimalDigits = settings.DefaultNumberDecimalDigits;
                                    userCulture.NumberFormat.NumberGroupSeparator = settings.NumberGroupSeparator ?? string.Empty;
                                }
                            }
                            var formattedValue = pair.OutputValue != null ? String.Format(userCulture, format, pair.OutputValue) : string.Empty;
                            rowData[pair.Name] = formattedValue;
                            // Numeric values skip the column filter check and the date, string and
                            // null handling below. A null numeric value becomes an empty string.
                            continue;
                        }
                        #endregion

                        #region Filtering Rows
                        if (col != null && !string.IsNullOrEmpty(col.FilterText))
                        {
                            // Matches the filter as a case-insensitive substring of the value's
                            // string form. A null value always fails a non-empty filter, and break
                            // stops building this row.
                            if (pair.OutputValue == null || pair.OutputValue.ToString().IndexOf(col.FilterText, StringComparison.OrdinalIgnoreCase) < 0)
                            {
                                matchesColumnFilters = false;
                                break;
                            }
                        }
                        #endregion
                        if (pair.OutputValue != null && (pair.OutputValue is DateTime))
                        {
                            var dateTimeValue = Convert.ToDateTime(pair.OutputValue);
                            try
                            {
                                // For DotNetCustom, the stored StringFormat is treated as a
                                // composite string and loses its first three characters and its
                                // last one, e.g. "{0:dd/MM/yyyy}" becomes "dd/MM/yyyy". Without a
                                // StringFormat, a fixed month-day-year pattern is used. Other
                                // formats go through DateTimeUtilities, using DateTime when no
                                // column matches.
                                rowData[pair.Name] = (col != null && col.DateTimeFormat == DateTimeFormat.DotNetCustom) ? dateTimeValue.ToString(col.StringFormat != null ? col.StringFormat.Substring(3, col.StringFormat.Length - 4) : "MM-dd-yyyy tt h:mm:ss") : DateTimeUtilities.DateTimeFormatting(dateTimeValue, col == null ? DateTimeFormat.DateTime : col.DateTimeFormat);
                            }
                            catch (Exception)  // in case of wrong string format it throws exception.
                            {
                                // Also reached when StringFormat is shorter than four characters,
                                // because Substring then throws. In either case the fixed pattern
                                // is used instead.
                                rowData[pair.Name] = dateTimeValue.ToString("MM-dd-yyyy tt h:mm:ss");
                            }
                        }
                        else if (pair.OutputValue != null)
                        {
                            // String values are passed through HtmlToAscii, while other non-null
                            // objects are stored unchanged.
                            if (pair.OutputValue is string)
                                rowData[pair.Name] = StringUtils.HtmlToAscii(pair.OutputValue.ToString());
                            else
                                rowData[pair.Name] = pair.OutputValue;
                        }
                        else
                            rowData[pair.Name] = string.Empty;
                    }
                    if (matchesColumnFilters)
                    {
                        // A data column named "id" is used as the row id as it is. Otherwise the
                        // id is instanceId plus the first entity action's EntityID, or the row
                        // counter, before invalid name characters are stripped. For example, the
                        // third row with no actions and instanceId "grid1" gives "grid1_3".
                        if (!rowData.Keys.Contains("id"))
                        {
                            var newId = string.Format("{0}_{1}", instanceId, (row.EntityActions != null && row.EntityActions.Count() != 0 ? row.EntityActions[0].EntityID : counter.ToString()));
                            newId = StringUtils.StripInvalidCharactersFromVariableName(newId);
                            rowData.Add("id", newId);
                        }

                        // Entity actions are sent as a JSON string with ISO dates in _actions,
                        // alongside the preview text in _preview.
                        string entityActions = JsonConvert.SerializeObject(row.EntityActions, new Newtonsoft.Json.Converters.IsoDateTimeConverter());
                        rowData.Add("_actions", entityActions);
                        rowData.Add("_preview", row.PreviewText);
                        rows.Add(rowData);

                        // Each CellColors pair names a column and holds a ReportColors value. A
                        // null value still adds an entry with only the row and column set, and
                        // each color that is present is converted by getSixDigitHexColorCode.
                        foreach (var dataPair in row.CellColors)
                        {
                            if (rowData.ContainsKey("id"))
                            {
                                var cellColor = new ReportViewerCellColoring
                                {
                                    RowID = rowData["id"].ToString(),
                                    ColumnName = dataPair.Name,
                                };
                                if (dataPair.OutputValue != null)
                                {
                                    if (((ReportColors)dataPair.OutputValue).Background != null)
                                        cellColor.BackGroundColor = getSixDigitHexColorCode(((ReportColors)dataPair.OutputValue).Background.ColorName);
                                    if (((ReportColors)dataPair.OutputValue).SelectedBackground != null)
                                        cellColor.BackGroundSelectedColor = getSixDigitHexColorCode(((ReportColors)dataPair.OutputValue).SelectedBackground.ColorName);
                                    if (((ReportColors)dataPair.OutputValue).Foreground != null)
                                        cellColor.ForeGroundColor = getSixDigitHexColorCode(((ReportColors)dataPair.OutputValue).Foreground.ColorName);
                                    if (((ReportColors)dataPair.OutputValue).SelectedForeground != null)
                                        cellColor.ForeGroundSelectedColor = getSixDigitHexColorCode(((ReportColors)dataPair.OutputValue).SelectedForeground.ColorName);
                                }
                                columnColoring.Add(cellColor);
                            }

                        }
                        // Row colors add at most one entry per row, keyed only by the row id.
                        if (row.RowColors != null)
                        {
                            if (rowData.ContainsKey("id"))
                            {
                                var cellColor = new ReportViewerCellColoring
                                {
                                    RowID = rowData["id"].ToString(),
                                };
                                if (row.RowColors.Background != null)
                                    cellColor.BackGroundColor = getSixDigitHexColorCode(row.RowColors.Background.ColorName);
                                if (row.RowColors.SelectedBackground != null)
                                    cellColor.BackGroundSelectedColor = getSixDigitHexColorCode(row.RowColors.SelectedBackground.ColorName);
                                if (row.RowColors.Foreground != null)
                                    cellColor.ForeGroundColor = getSixDigitHexColorCode(row.RowColors.Foreground.ColorName);
                                if (row.RowColors.SelectedForeground != null)
                                    cellColor.ForeGroundSelectedColor = getSixDigitHexColorCode(row.RowColors.SelectedForeground.ColorName);

                                rowColoring.Add(cellColor);
                            }
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Orders inputRows by sidx, a comma list of "column@asc" or "column@desc", with columns
        /// named in grping moved ahead of the rest. An empty sidx returns the same inputRows list
        /// unchanged.
        /// </summary>
        public void GetSortedRows(string sidx, List<string> grping, List<Dictionary<string, object>> inputRows,
          out List<Dictionary<string, object>> rows)
        {
            string sorts = sidx;
            rows = inputRows;
            var sortByDatta = new Dictionary<string, SortOrder>();
            if (!string.IsNullOrEmpty(sorts))
            {
                if (!string.IsNullOrEmpty(sorts))
                {

                    var str = sorts.Split(',');

                    foreach (var s in str)
                    {
                        var tokens = s.Split('@');
                        // Each entry must contain '@'. Directions other than "asc" and "desc" are
                        // ignored, and a repeated column takes its last direction but keeps its
                        // first position.
                        switch (tokens[1])
                        {
                            case "asc":

                                if (!sortByDatta.ContainsKey(tokens[0]))
                                {
                                    sortByDatta.Add(tokens[0], SortOrder.Ascending);
                                }
                                else
                                {
                                    sortByDatta[tokens[0]] = SortOrder.Ascending;
                                }
                                break;

                            case "desc":

                                if (!sortByDatta.ContainsKey(tokens[0]))
                                {
                                    sortByDatta.Add(tokens[0], SortOrder.Descending);
                                }
                                else
                                {
                                    sortByDatta[tokens[0]] = SortOrder.Descending;
                                }
                                    break;

                        }
                    }
                }
                // Unioning the Prority Sorting

                var itemsToTop = grping.SelectMany(g => sortByDatta, (g, pair) => new { g, pair })
                       .Where(a => a.pair.Key == a.g)
                       .Select(a => a.pair);
                
            
            // itemsToTop lists the sort pairs whose column appears in grping, in grouping order,
            // and Union puts them first and removes repeats. For example, sidx
            // "Name@asc,Date@desc" with grping ["Date"] gives Date descending, then Name
            // ascending.
            sortByDatta = itemsToTop.Union(sortByDatta).ToDictionary(r => r.Key, r => r.Value); 

            // The first key decides between OrderBy and OrderByDescending. Each remaining key adds
            // a ThenBy or ThenByDescending in dictionary order, and the first key is skipped so it
            // is not applied twice.
            string sortbyfirst = sortByDatta.First().Key;
            var sortbyfirstval = sortByDatta[sortbyfirst];

            if (sortbyfirstval == SortOrder.Ascending)
            {
                // Keys are read with r[key], so every row must hold each sort column as a key.
                var initialResults = rows.OrderBy(r => r[sortbyfirst]);

                foreach (var sortby in sortByDatta)
                {
                    if (sortby.Key == sortbyfirst)
                        continue;
                    if(sortby.Value == SortOrder.Ascending)
                        initialResults = initialResults.ThenBy(r => r[sortby.Key]);
                    else
                        initialResults = initialResults.ThenByDescending(r => r[sortby.Key]);
                }
                // ToList runs the deferred ordering chain and produces the new list assigned to
                // rows.
                rows = initialResults.ToList();
            }
            else
            {
                // Same as the ascending branch, except that the first key sorts descending.
                var initialResults = rows.OrderByDescending(r => r[sortbyfirst]);

                foreach (var sortby in sortByDatta)
                {
                    if (sortby.Key == sortbyfirst)
                        continue;
                    if(sortby.Value == SortOrder.Ascending)
                        initialResults = initialResults.ThenBy(r => r[sortby.Key]);
                    else
                        initialResults = initialResults.ThenByDescending(r => r[sortby.Key]);
                }

                rows = initialResults.ToList();
            }
        }
        }
    }
}
