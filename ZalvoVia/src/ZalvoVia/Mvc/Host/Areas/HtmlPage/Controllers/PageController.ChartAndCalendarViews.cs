/*
 * Renders report-driven page fragments: chart partials, a month calendar grid and matrix parts.
 * The chart action finds a ReportViewContext, first in the control-data cache and otherwise
 * through the report view service. It then reuses a matching ChartInfo or builds a default one,
 * and picks a partial view by chart type. The calendar action builds or refreshes a calendar
 * report context and fills a 7-column grid of day titles and 42 day cells with that month's items.
 * The matrix actions take a MatrixPart from a cached MatrixOutputHost or from posted JSON, and
 * pass it to their views.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Security;
using TorveNor.Design.Report;
using TorveNor.Design.Report.SubcalcFields;
using ZalvoVia.Mvc.Host.Models;
using Decisions.Models;
using System.Runtime.Serialization.Json;
using Welnotec.Components.Page.Matrix;
using TorveNor.Design.Report.Service;
using System.Web.Script.Serialization;
using TorveNor.Design.ConfigurationStorage;
using TorveNor;
using ZalvoVia.Mvc.Host.Controllers;
using TorveNor.Design.Report.Calendar;
using Decisions.Model;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.Properties.Attributes;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {

        /// <summary>
        /// Returns a chart partial view for one chart of a report context, or null when there is no
        /// context id or no view for the chart type. ASP.NET MVC turns a null action result into an
        /// empty response.
        /// </summary>
        public ActionResult DisplayChartForReport(string chartName, string reportId, string folderId, string instanceId, string chartType, string oldContextId, string reportContextId, string fieldName, string noDataMessege, string dataDrillmode, string groupByOptions = null)
        {
            ChartDisplayModel model = new ChartDisplayModel();

            ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;
            ReportViewContext reportViewInfo = null;
            ReportViewConfiguration reportConfiguration = new ReportViewConfiguration();

            ReportTextOutputType outputType = ReportTextOutputType.Html;
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();

            // Both branches resolve the context the same way. A cached ControlDataModel is used
            // first, and its Model must be a ReportContextInfo or the cast throws. On a cache miss
            // the service rebuilds the view info for page 0 with Html output.
            if (!string.IsNullOrEmpty(reportContextId) && oldContextId == "")
            {
                ControlDataModel controlData = ControlDataCache.GetControlData(reportContextId);
                if (controlData != null)
                {
                    ReportContextInfo reportContextInfo = (ReportContextInfo)controlData.Model;
                    reportViewInfo = reportContextInfo.ReportViewContext;
                } else {
                    reportViewInfo = reportViewService.UpdateReportViewInfo(userContext, reportContextId, reportConfiguration, 0, outputType);
                }
            }
            else if (!string.IsNullOrEmpty(reportContextId))
            {
                ControlDataModel controlData = ControlDataCache.GetControlData(reportContextId);
                if (controlData != null)
                {
                    ReportContextInfo reportContextInfo = (ReportContextInfo)controlData.Model;
                    reportViewInfo = reportContextInfo.ReportViewContext;
                } else
                {
                    reportViewInfo = reportViewService.UpdateReportViewInfo(userContext, reportContextId, reportConfiguration, 0, outputType);
                }

            }
            else
            {
                // Without a report context id there is nothing to look up, so nothing is rendered.
                return null;
            }

            model.ReportContextId = reportContextId;
            model.DataDrillMode = dataDrillmode;
            // A chart matches only when its Title equals chartName and its ChartType name equals
            // chartType exactly, case included. The first match wins.
            foreach (ChartInfo chart in reportViewInfo.Charts)
            {
                if (chart.Title == chartName && chart.ChartType.ToString() == chartType)
                {
                    model.ChartInformation = chart;
                    break;
                }
            }
            // With no matching chart, a default one is built from chartType. Trimming, removing
            // spaces and ignoring case let "simple bar chart" parse as SimpleBarChart. A name that
            // is not in ChartType makes Enum.Parse throw, and a null chartType fails at Trim.
            if (model.ChartInformation == null)
            {
                ChartType type = (ChartType)Enum.Parse(typeof(ChartType), chartType.Trim().Replace(" ", ""), true);
                // The Counter, Counters, Gauge and Bullets types get their own info subclasses.
                // The simple, mixed and stacked bar types and Pie and Ring allow custom colors.
                // Every other type gets a plain ChartInfo.
                if (type == ChartType.Counter)
                    model.ChartInformation = new CounterChartInfo();
                else if (type == ChartType.Counters)
                    model.ChartInformation = new CountersChartInfo();
                else if (type == ChartType.Gauge)
                    model.ChartInformation = new GaugeChartInfo();
                else if (type == ChartType.Bullets)
                    model.ChartInformation = new BulletsChartInfo();
                else if (type == ChartType.SimpleBarChart)
                    model.ChartInformation = new ChartInfo() { ChartType = type, CanUseCustomColors = true };
                else if (type == ChartType.MixedBar)
                    model.ChartInformation = new ChartInfo() { ChartType = type, CanUseCustomColors = true };
                else if (type == ChartType.Stackedbars)
                    model.ChartInformation = new ChartInfo() { ChartType = type, CanUseCustomColors = true };
                else if (type == ChartType.Pie || type == ChartType.Ring)
                    model.ChartInformation = new ChartInfo() { ChartType = type, CanUseCustomColors = true };
                else
                    model.ChartInformation = new ChartInfo() { ChartType = type };

                // The default chart has one Count calculation over fieldName. For fieldName
                // "Amount" the OutputName becomes "Count(Amount)".
                SubCalcFieldDefinition subCalcFieldDefinition = new SubCalcFieldDefinition()
                {
                    FieldName = fieldName,
                    TypeOfCalc = CalculationType.Count
                };
                subCalcFieldDefinition.OutputName = string.Format("{0}({1})", subCalcFieldDefinition.TypeOfCalc, subCalcFieldDefinition.FieldName);

                List<SubCalcFieldDefinition> subCalcFields = new List<SubCalcFieldDefinition>();
                subCalcFields.Add(subCalcFieldDefinition);
                model.ChartInformation.FieldsDefinition = subCalcFields.ToArray();
                model.ChartInformation.Title = chartName;
            }
            // For charts that show totals, the total is the report result's row count; for
            // example, 250 rows gives 250.0.
            if (model.ChartInformation.UseTotals)
            {
                model.Total = Convert.ToDouble(reportViewInfo.ReportViewResult.RowCount);
            }
            model.GroupingField = new List<string>();
            if (!string.IsNullOrEmpty(groupByOptions))
            {
                // groupByOptions arrives as a JSON string literal, so it is unwrapped before
                // splitting. "\"Region,,Year\"" becomes "Region,,Year", and RemoveEmptyEntries
                // then leaves Region and Year.
                groupByOptions = new JavaScriptSerializer().Deserialize<string>(groupByOptions);
                string[] groupByOptionArray = groupByOptions.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string option in groupByOptionArray)
                {
                    if (!string.IsNullOrEmpty(option))
                        model.GroupingField.Add(option);
                }
            }


            model.InstanceId = instanceId;
            model.FolderId = folderId;
            model.ReportId = reportId;
            model.DataDrillMode = dataDrillmode;
            // A fresh GUID on each call gives every rendered chart its own component id, even when
            // the same chart is shown twice.
            model.ComponentId = System.Guid.NewGuid().ToString();

            // Only an empty message is replaced by the default text; a null message stays null.
            if (noDataMessege == "") noDataMessege = "No Data Available";
            ViewBag.noDataMessege = noDataMessege;

            // Each supported chart type maps to its own partial view. A type with no case here
            // returns null.
            switch (model.ChartInformation.ChartType)
            {

                case ChartType.AreaChart: return View("~/Areas/HtmlPage/Views/Page/_AreaChartView.cshtml", model);
                case ChartType.BarChart: return View("~/Areas/HtmlPage/Views/Page/_BarChartView.cshtml", model);
                case ChartType.BubbleChart: return View("~/Areas/HtmlPage/Views/Page/_BubbleChartView.cshtml", model);
                case ChartType.Bullets: return View("~/Areas/HtmlPage/Views/Page/_BulletChartView.cshtml", model);
                case ChartType.ColumnsChart: return View("~/Areas/HtmlPage/Views/Page/_ColumnsChartView.cshtml", model);
                case ChartType.Counter: return View("~/Areas/HtmlPage/Views/Page/_CounterChartView.cshtml", model);
                case ChartType.Counters: return View("~/Areas/HtmlPage/Views/Page/_CountersChartView.cshtml", model);
                case ChartType.DotsChart: return View("~/Areas/HtmlPage/Views/Page/_DotsChartView.cshtml", model);
                case ChartType.Gauge: return View("~/Areas/HtmlPage/Views/Page/_GaugesChartView.cshtml", model);
                case ChartType.LineChart: return View("~/Areas/HtmlPage/Views/Page/_LineChartView.cshtml", model);
                case ChartType.MixedBar: return View("~/Areas/HtmlPage/Views/Page/_MixedBarChartView.cshtml", model);
                case ChartType.Pie: return View("~/Areas/HtmlPage/Views/Page/_PieChartView.cshtml", model);
                case ChartType.Ring: return View("~/Areas/HtmlPage/Views/Page/_RingChartView.cshtml", model);
                case ChartType.SimpleBarChart: return View("~/Areas/HtmlPage/Views/Page/_SimpleBarChart.cshtml", model);
                case ChartType.Stackedbars: return View("~/Areas/HtmlPage/Views/Page/_StackedBarsChart.cshtml", model);
                case ChartType.WinLoss: return View("~/Areas/HtmlPage/Views/Page/_WinLossBarsChart.cshtml", model);
                default: return null;
            }
        }






        /// <summary>
        /// Renders a six-week calendar grid for a report. The request values are echoed through
        /// ViewData so the partial view can rebuild its links and options.
        /// </summary>
        public ActionResult RenderCalenderView(string instanceId, string folderId, string reportId, string defaultReportId, string displayViewType, string outputOption, string allowReportSelection, string contextId = null, DateTime? date = null)
        {
            ViewData["FolderId"] = folderId;
            ViewData["ReportId"] = reportId;
            ViewData["DefaultReportId"] = defaultReportId;
            ViewData["DisplayViewType"] = displayViewType;
            ViewData["OutputOption"] = outputOption;
            ViewData["AllowReportSelection"] = allowReportSelection;
            ViewData["InstanceId"] = instanceId;





            //Calendar start
            ReportViewContext reportViewInfo = null;

            ReportViewConfiguration reportViewConfiguration = new ReportViewConfiguration();
            ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;

            // With no context id, a new calendar report view is built for page 0, and its
            // ContextId is used for the item query below. An existing context is refreshed instead
            // of being built again.
            if (String.IsNullOrWhiteSpace(contextId))
            {
                reportViewInfo = reportViewService.BuildReportViewInfo(ContextHolder.GetCurrentUserContext(), reportId, folderId, null, null, reportViewConfiguration, 0, ReportTextOutputType.Calendar);
                contextId = reportViewInfo.ContextId;
            }
            else
            {
                reportViewInfo = reportViewService.RefreshReportData(ContextHolder.GetCurrentUserContext(), contextId, reportViewConfiguration, 0, ReportTextOutputType.Calendar);
            }

            DateTime firstDate;
            CalendarViewModel calendarViewModel = (date.HasValue ? new CalendarViewModel(date) : new CalendarViewModel(null));

            // The first grid cell falls before the month's first day by previousMonthDays, so the
            // first row starts with the last days of the previous month.
            DateTime monthBegin = calendarViewModel.FirstDateOfMonth();
            int previousMonthDays = calendarViewModel.PreviousMonthDays(monthBegin);

            // For the month of DateTime.MinValue there are no earlier dates, so subtracting days
            // would go out of range. In that case the grid starts at the first day of the month.
            if (DateTimeUtilities.CompareYearMonth(monthBegin, DateTime.MinValue) > 0)
            {
                firstDate = calendarViewModel.Calendar.AddDays(monthBegin, -previousMonthDays);
            }
            else
            {
                firstDate = monthBegin;
            }
            // Grid indices 0 to 6 hold the weekday titles; day cells start at index 7 below.
            for (int i = 0; i < 7; i++)
            {
                string dayName = DateTimeUtilities.GetDayName(i).ToUpper();
                CalenderDayTitleModel titleModel = new CalenderDayTitleModel(dayName, i);
                calendarViewModel.CalenderDayTitles.Add(titleModel);
            }

            DateTime firstDateOfMonth = calendarViewModel.FirstDateOfMonth();
            DateTime lastDateOfMonth = calendarViewModel.LastDateOfMonth();
            // Items are fetched only for the displayed month, from its first to its last date,
            // with the fixed last argument 5 passed as given. Cells from the neighbouring months
            // receive the same array.
            CalendarItem[] calendarItemArray = ServiceHolder.ReportViewService.GetCalendarForCalendarSummary(ContextHolder.GetCurrentUserContext(), contextId, firstDateOfMonth, lastDateOfMonth, 5);



            // Indices 7 to 48 give 42 cells, which is six rows of seven days. Each cell gets its
            // date, its grid index, the view model and the month's items.
            for (int i = 7; i < 49; i++)
            {
                CalanderDayModel calanderDayModel = new CalanderDayModel(firstDate, i, calendarViewModel, calendarItemArray);
                calendarViewModel.CalanderDays.Add(calanderDayModel);
                // firstDate moves forward only while it is below the last representable date, so
                // AddDays never goes past DateTime.MaxValue. At that limit the remaining cells
                // keep the same date.
                if (DateTimeUtilities.DiscardTime(DateTime.MaxValue) > firstDate)
                {
                    firstDate = calendarViewModel.Calendar.AddDays(firstDate, 1);
                }
            }
            // The context id, which may be newly built, goes back to the view; a later request
            // that passes it takes the refresh path.
            calendarViewModel.InstanceId = instanceId;
            calendarViewModel.ContextId = contextId;
            //Calendar end
            return View("~/Areas/HtmlPage/Views/Page/_CalenderPartView.cshtml", calendarViewModel);
        }


        /// <summary>
        /// Creates a matrix part for selected report from reportheader
        /// </summary>
        public ActionResult LoadMatrixPartOnReportChange(string selectedReportId, string folderId, string componentId, string matrixPartData)
        {
            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // The current MatrixPart arrives as JSON. Only its ReportId is replaced with the newly
            // selected report, so its other settings carry over.
            MatrixPart matrixPart = jsonSerializer.Deserialize<MatrixPart>(matrixPartData);
            TypedSilverlightComponentModel<MatrixPart> model = new TypedSilverlightComponentModel<MatrixPart>(matrixPart, null);

            model.FolderId = folderId;
            model.TypedComponent.ReportId = selectedReportId;
            ViewBag.ComponentId = componentId;
            return View("MatrixPartView", model);
        }

        /// <summary>
        /// Builds a dynamic model for the report-header matrix view. The view must read the same
        /// member names set here, in lower camel case except ReportName.
        /// </summary>
        public ActionResult RenderReportHeaderMatrixPart(string folderId, string reportId, string instanceIdForReportHeader, string componentId, string matrixPart, string hasRuntimeFilter, int filterCount, string reportContextId, string reportName)
        {
            ControlDataModel result = ControlDataCache.GetControlData(reportContextId);
            dynamic model = new ExpandoObject();
            // A MatrixOutputHost cached under reportContextId takes priority over the posted JSON.
            // Any other cached model type, or no cache entry, falls back to deserializing
            // matrixPart.
            if (result != null && result.Model is MatrixOutputHost)
            {
                MatrixOutputHost matrixOutputHost = (MatrixOutputHost)result.Model;
                model.matrix = matrixOutputHost.MatrixPart;
            }
            else
            {
                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                MatrixPart matrixPartResult = jsonSerializer.Deserialize<MatrixPart>(matrixPart);
                model.matrix = matrixPartResult;
            }
            model.reportId = reportId;
            model.folderId = folderId;
            // Only the exact lowercase string "true" sets the flag. "True", null or any other
            // value gives false.
            model.hasRuntimeFilter = (hasRuntimeFilter == "true") ? true : false;
            model.filterCount = filterCount;
            model.instanceIdForReportHeader = instanceIdForReportHeader;
            model.componentId = componentId;
            model.reportContextId = reportContextId;
            model.ReportName = reportName;
            return View("~/Areas/HtmlPage/Views/Page/_reportHeaderMatrix.cshtml", model);
        }
    }
}
