/*
 * Holds the settings a view needs to draw one chart part: ids, size, series, theme, refresh and
 * busy-indicator options. The static factory reads these from the chart part's typed component and
 * places them in a new instance. The ComponentId setter strips dashes and ignores blank input.
 * Color is the one value the factory takes from a theme-style lookup rather than from the
 * component. Properties the factory does not assign keep their defaults until a caller sets them.
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Report;
using Welnotec.Components.Page.Charts;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Design.Report.SubcalcFields;

namespace Decisions.Models
{
    /// <summary>
    /// View model built from a chart part; properties the factory does not set keep their type
    /// defaults (false, 0, null).
    /// </summary>
    public class ChartDisplayModel
    {
        /// <summary>
        /// Backing field for ComponentId, written only through its setter, so it stays null until a
        /// non-blank value is assigned.
        /// </summary>
        private string componentId;
        public string FolderId { get; set; }
        public string InstanceId { get; set; }
        

        /// <summary>
        /// Stored without dashes, e.g. "a1-b2" becomes "a1b2"; a null, empty or whitespace value is
        /// ignored and the previous id kept.
        /// </summary>
        public string ComponentId
        {
            get { return componentId; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    componentId = value.Replace("-", string.Empty);
                }
            }
        }

        /// <summary>
        /// Copied from the component by reference, so changes made through this model reach the
        /// component's objects.
        /// </summary>
        public ChartInfo ChartInformation { get; set; }
        public string ReportId { get; set; }
        public string ReportContextId { get; set; }
        public double DesignerRequestedHeight { get; set; }
        public double DesignerRequestedWidth { get; set; }
        /// <summary>
        /// Series and AvailableSeries are copied as array references, not as separate copies.
        /// </summary>
        public SubCalcFieldDefinition[] Series { get; set; }
        public double RequestedHeight { get; set; }
        public double RequestedWidth { get; set; }
        public SubCalcFieldDefinition[] AvailableSeries { get; set; }
        public bool IsTransparent { get; set; }
        public bool HasDarkTheme { get; set; }
        public bool ShowShadow { get; set; }
        /// <summary>
        /// The getter always returns true and the setter discards the assigned value, so this reads
        /// as true whatever is set.
        /// </summary>
        public bool IsBorderVisible { get { return true; } set { value = false; } }
        public bool IsCollapsed { get; set; }
        public bool AutoRefresh { get; set; }
        public TimeSpan AutoRefreshInterval { get; set; }
        /// <summary>
        /// The factory never assigns these three refresh flags, so a model it builds has all of
        /// them false.
        /// </summary>
        public bool RefreshOnCurrentFolderChange { get; set; }
        public bool RefreshOnAnyFolderChange { get; set; }
        public bool RefreshOnContainedEntityChange { get; set; }
        public SilverPartType SilverPartType { get; set; }
        /// <summary>
        /// The factory does not assign these two flags either, so they stay false unless a caller
        /// sets them.
        /// </summary>
        public bool IsSilverPartClosable { get; set; }
        public bool IsSilverPartCollapsable { get; set; }
        public string BusyIndicatorText { get; set; }
        public bool ShowBusyIndicator { get; set; }
        /// <summary>
        /// Holds the text from the component's DataDrillView.ToString(), so readers must compare
        /// strings rather than the original value.
        /// </summary>
        public string DataDrillMode { get; set; }
        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        public List<string> GroupingField { get; set; }
        /// <summary>
        /// Nullable so that a missing total stays null rather than reading as zero.
        /// </summary>
        public double? Total { get; set; }


        public string Color { get; set; }

        /// <summary>
        /// Copies display settings from the typed component; InstanceId, ReportContextId,
        /// DesignerRequestedWidth, GroupingField and Total are left unset.
        /// </summary>
        public static ChartDisplayModel GetChartDisplayModel<T>(TypedSilverlightComponentModel<T> chartPart) where T : ChartPart
        {
            // A null chartPart or TypedComponent throws NullReferenceException here. ComponentId
            // passes through its setter, so its dashes are removed. Each nullable flag
            // (IsTransparent, ShowShadow, HasDarkTheme) becomes false when the component's value
            // is null. Color comes from the theme key "Dashboard.Chart.AxisBack", not from the
            // component.
            return new ChartDisplayModel()
            {
                ComponentId = chartPart.TypedComponent.ComponentId.ToString(),
                FolderId = chartPart.FolderId,
                ReportId = chartPart.TypedComponent.ReportId,
                ChartInformation = chartPart.TypedComponent.ChartInfo,
                Series = chartPart.TypedComponent.Series,
                DesignerRequestedHeight = chartPart.TypedComponent.DesignerRequestedHeight,
                RequestedWidth = chartPart.TypedComponent.RequestedWidth,
                RequestedHeight = chartPart.TypedComponent.RequestedHeight,
                AvailableSeries = chartPart.TypedComponent.AvailableSeries,
                IsTransparent = chartPart.TypedComponent.IsTransparent.GetValueOrDefault(),
                ShowShadow = chartPart.TypedComponent.ShowShadow.GetValueOrDefault(),
                HasDarkTheme = chartPart.TypedComponent.HasDarkTheme.GetValueOrDefault(),
                IsCollapsed = chartPart.TypedComponent.IsCollapsed,
                AutoRefresh = chartPart.TypedComponent.AutoRefresh,
                AutoRefreshInterval = chartPart.TypedComponent.AutoRefreshInterval,
                SilverPartType = chartPart.TypedComponent.SilverPartType,
                BusyIndicatorText = chartPart.TypedComponent.BusyIndicatorText,
                ShowBusyIndicator = chartPart.TypedComponent.ShowBusyIndicator,
                DataDrillMode = chartPart.TypedComponent.DataDrillView.ToString(),
                Color = Helpers.GetStyleForThemeKey("Dashboard.Chart.AxisBack")
                
            };
        }
    }
}
