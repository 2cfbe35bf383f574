/*
 * Plain settings bag with no behaviour: folder and report ids, include flags that default to
 * false, an optional From/To date range, a selected node label and a report type.
 */
namespace ZalvoVia.Mvc.Host.Models;

using System;
using System.Dynamic;

using Areas.HtmlPage.Models;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report;

public class ConfigurationData {
	public string DefaultFolderId { get; set; }
	public string CurrentFolderId { get; set; }
	public string DefaultReportId { get; set; }
	public bool IncludeFolderDefaultReports { get; set; } = false;
	public bool IncludeFavorites { get; set; } = false;
	public bool IncludeSnapshots { get; set; } = false;
	public DateTime? From { get; set; }
	public DateTime? To { get; set; }
	public string SelectedNodeLabel { get; set; }
	public ReportType ReportType { get; set; }
	public bool ShowAllFolderNode { get; set; } = false;
}
