/*
 * Configures a page part that displays a matrix report. Its properties hold the report id, the
 * size modes for columns, rows and items, filter and header behaviour, and the refresh triggers,
 * and every setter raises a property-changed notification. Two hidden derived flags,
 * ConfigureMinRefreshInterval and EditReportKeys, combine other settings and are referenced by the
 * PropertyHiddenByValue attributes of dependent fields, so the setters of their sources announce
 * them too. Read and Save store a few settings under explicit keys on top of the base class's
 * storage and fill in defaults for missing keys. For print export, RuntimeData publishes a report
 * context id, and Export reads it back from the export context by component id to build an
 * ExportMatrixView.
 */
namespace Welnotec.Components.Page.Matrix
{

using System;
using System.Linq;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Controls.Matrix;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components.Page.ReportViewer;

/// <summary>
/// SilverPart for Decisions: Matrix reporting system.
/// </summary>
public class MatrixPart : SilverPart, IWritable, IPrintExport, IElementLinkProvider, IPrintExportEx
{
	//Constants
	const string MatrixDataSection = "Matrix Data";

	// StringLiterals
	const string DEFAULT_STRING = "Use Designer Settings";
	/// <summary>
	/// These three labels are passed to the editor on LimitMatrixRowsAndColumns, whose nullable
	/// bool has three possible states.
	/// </summary>
	const string TRUE_STRING = "Yes";
	const string FALSE_STRING = "No";
	
	#region Properties

	/// <summary>
	/// Backing fields without initializers start at their type defaults: null, false, zero, or the
	/// zero-valued enum member. Fields with explicit starting values are declared further down.
	/// </summary>
	string reportId;
	bool autoRefresh;
	TimeSpan autoRefreshInterval;
	bool refreshReportByFolderAndKey;
	bool refreshReportByKey;
	string[] refreshReportKeys;
	MatrixCellSizeMode columnSizeMode;
	double minimumColumnWidth;
	double columnDesiredWidth;
	MatrixCellSizeMode rowSizeMode;
	double minimumRowHeight;
	double rowDesiredHeight;
	MatrixCellSizeMode itemSizeMode;
	double itemWidth;
	double itemHeight;
	int itemsAcrossIntersection;
	bool showConfiguration;
	bool allowCustomization;
	ShowFiltersMode showFiltersMode;
	bool keepSearchOpen;
	bool? limitMatrixRowsAndColumns;

	/// <summary>
	/// ID of the report the matrix should display if not loaded from a data source.
	/// </summary>
	[WritableValue]
	[ReportWithMatrixPickerEditor]
	[PropertyClassification(0, "Matrix Source", new string[]{ MatrixDataSection })]
	public string ReportId
	{
		get { return reportId; }
		set
		{
			if (reportId == value)
				return;
			reportId = value;
			OnPropertyChanged(nameof(ReportId));
		}
	}

	/// <summary>
	/// null, true and false are three distinct values here, and the setter compares the nullables
	/// with !=. So changing from null to false counts as a change and raises a notification.
	/// </summary>
	[WritableValue]
	[PropertyClassification(10, "Limit Rows And Columns", new string[] {MatrixDataSection})]
	[SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
	public bool? LimitMatrixRowsAndColumns {
		get => limitMatrixRowsAndColumns;
		set
		{
			if(limitMatrixRowsAndColumns != value){
				limitMatrixRowsAndColumns = value;
				OnPropertyChanged(nameof(LimitMatrixRowsAndColumns));
			}
		}
	}
	
	/// <summary>
	/// Starts at 100, like MatrixMaxColumns, and its visibility attribute references
	/// LimitMatrixRowsAndColumns. The setter applies no range check, so zero or negative numbers
	/// are stored as given.
	/// </summary>
	[PropertyHiddenByValue(nameof(LimitMatrixRowsAndColumns), true, false)]
	[WritableValue]
	[PropertyClassification(11, "Maximum Rows", new string[] {MatrixDataSection})]
	public int MatrixMaxRows {
		get => matrixMaxRows;
		set
		{
			if (matrixMaxRows != value)
			{
				matrixMaxRows = value;
				OnPropertyChanged(nameof(MatrixMaxRows));
			}
		}
	}
	
	[PropertyHiddenByValue(nameof(LimitMatrixRowsAndColumns), true, false)]
	[WritableValue]
	[PropertyClassification(12, "Maximum Columns", new string[] {MatrixDataSection})]
	public int MatrixMaxColumns {
		get => matrixMaxColumns;
		set
		{
			if (matrixMaxColumns != value)
			{
				matrixMaxColumns = value;
				OnPropertyChanged(nameof(MatrixMaxColumns));
			}
		}
	}

	/// <summary>
	/// Unlike the guarded setters, this one raises a change on every assignment, even of the same
	/// value. The same holds for ShowSilverpartHeader, DataDrillView, ShowFiltersMode, AutoRefresh,
	/// AutoRefreshInterval, IntervalBetweenEvents and RefreshReportKeys.
	/// </summary>
	[WritableValue]
	[PropertyClassification(1, "Keep Search Open", new string[] { "Behavior" })]	
	public bool KeepSearchOpen {
		get => keepSearchOpen;
		set
		{
			keepSearchOpen = value;
			OnPropertyChanged(nameof(KeepSearchOpen));
		}
	}
		
	[WritableValue]
	[PropertyClassification(2, "Show Header", new string[] { "Behavior" })]
	public bool ShowSilverpartHeader {
		get => showSilverpartHeader;
		set
		{
			showSilverpartHeader = value;
			OnPropertyChanged(nameof(ShowSilverpartHeader));
		}
	}
	bool showSilverpartHeader;

	/// <summary>
	/// Sets the preferred visual representation of the data.
	/// </summary>
	[PropertyClassification(3, "Data Drill View", new string[] { "Behavior" })]
	public DataDrillView DataDrillView
	{
		// DataDrillView has no WritableValue attribute. It is persisted by the IWritable Read and
		// Save methods under the key _dataDrillView and falls back to Grid when that key is
		// missing.
		get { return dataDrillView; }
		set
		{
			dataDrillView = value;
			OnPropertyChanged(nameof(DataDrillView));
		}
	}

	
	/// <summary>
	/// Through their visibility attributes, MinimumColumnWidth is tied to this mode's UseMinimum
	/// value and ColumnDesiredWidth to its UseValue value.
	/// </summary>
	[WritableValue]
	[PropertyClassification(10, "Column Size Mode", new string[] { "Matrix Display Settings" })]	
	public MatrixCellSizeMode ColumnSizeMode
	{
		get { return columnSizeMode; }
		set
		{
			if (columnSizeMode == value)
				return;
			columnSizeMode = value;
			OnPropertyChanged(nameof(ColumnSizeMode));
		}
	}

	/// <summary>
	/// Value used as the min width for a column when the ColumnSizeMode is set to UseMinimum
	/// </summary>
	[WritableValue]
	[PropertyClassification(11, "Minimum Column Width", new string[] { "Matrix Display Settings" })]	
	[PropertyHiddenByValue(nameof(ColumnSizeMode), MatrixCellSizeMode.UseMinimum, false)]
	public double MinimumColumnWidth
	{
		get { return minimumColumnWidth; }
		set
		{
			if (minimumColumnWidth == value)
				return;
			minimumColumnWidth = value;
			OnPropertyChanged(nameof(MinimumColumnWidth));
		}
	}

	[WritableValue]
	[PropertyClassification(12, "Column Width", new string[] {"Matrix Display Settings"})]
	[PropertyHiddenByValue(nameof(ColumnSizeMode), MatrixCellSizeMode.UseValue, false)]
	public double ColumnDesiredWidth
	{
		get { return columnDesiredWidth; }
		set
		{
			if (columnDesiredWidth == value)
				return;
			columnDesiredWidth = value;
			OnPropertyChanged(nameof(ColumnDesiredWidth));
		}
	}

	/// <summary>
	/// Row sizing follows the same pattern as columns: MinimumRowHeight is tied to UseMinimum and
	/// RowDesiredHeight to UseValue.
	/// </summary>
	[WritableValue]
	[PropertyClassification(13, "Row Size Mode", new string[] { "Matrix Display Settings" })]
	public MatrixCellSizeMode RowSizeMode
	{
		get { return rowSizeMode; }
		set
		{
			if (rowSizeMode == value)
				return;
			rowSizeMode = value;
			OnPropertyChanged(nameof(RowSizeMode));
		}
	}

	[WritableValue]
	[PropertyClassification(14, "Minimum Row Height", new string[] { "Matrix Display Settings" })]	
	[PropertyHiddenByValue(nameof(RowSizeMode), MatrixCellSizeMode.UseMinimum, false)]
	public double MinimumRowHeight
	{
		get { return minimumRowHeight; }
		set
		{
			if (minimumRowHeight == value)
				return;
			minimumRowHeight = value;
			OnPropertyChanged(nameof(MinimumRowHeight));
		}
	}

	[WritableValue]
	[PropertyClassification(15, "Row Height", new string[] { "Matrix Display Settings" })]
	[PropertyHiddenByValue(nameof(RowSizeMode), MatrixCellSizeMode.UseValue, false)]
	public double RowDesiredHeight
	{
		get { return rowDesiredHeight; }
		set
		{
			if (rowDesiredHeight == value)
				return;
			rowDesiredHeight = value;
			OnPropertyChanged(nameof(RowDesiredHeight));
		}
	}

	/// <summary>
	/// ItemWidth and ItemHeight are both tied to this mode's UseValue value through their
	/// visibility attributes.
	/// </summary>
	[WritableValue]
	[PropertyClassification(16, "Item Size Mode", new string[] { "Matrix Display Settings" })]
	public MatrixCellSizeMode ItemSizeMode
	{
		get { return itemSizeMode; }
		set
		{
			if (itemSizeMode == value)
				return;
			itemSizeMode = value;
			OnPropertyChanged(nameof(ItemSizeMode));
		}
	}

	[WritableValue]
	[PropertyClassification(17, "Item Width", new string[] { "Matrix Display Settings" })]	
	[PropertyHiddenByValue(nameof(ItemSizeMode), MatrixCellSizeMode.UseValue, false)]
	public double ItemWidth
	{
		get { return itemWidth; }
		set
		{
			if (itemWidth == value)
				return;
			itemWidth = value;
			OnPropertyChanged(nameof(ItemWidth));
		}
	}

	[WritableValue]
	[PropertyClassification(18, "Item Height", new string[] { "Matrix Display Settings" })]
	[PropertyHiddenByValue(nameof(ItemSizeMode), MatrixCellSizeMode.UseValue, false)]
	public double ItemHeight
	{
		get { return itemHeight; }
		set
		{
			if (itemHeight == value)
				return;
			itemHeight = value;
			OnPropertyChanged(nameof(ItemHeight));
		}
	}

	/// <summary>
	/// Has no WritableValue attribute. Read and Save persist it under _itemsAcrossIntersection, and
	/// Read assigns 1 when that key is missing.
	/// </summary>
	[PropertyClassification(19, "Items Across Intersection", new string[] { "Matrix Display Settings" })]
	public int ItemsAcrossIntersection
	{
		get { return itemsAcrossIntersection; }
		set
		{
			if (itemsAcrossIntersection == value)
				return;
			// A negative value is replaced by 1, while zero is kept. Example: setting -4 stores 1,
			// and setting 0 stores 0.
			if (value < 0)
				value = 1;
			itemsAcrossIntersection = value;
			OnPropertyChanged(nameof(ItemsAcrossIntersection));
		}
	}

	[PropertyClassification(20, "Show Configuration", new string[] { "Matrix Display Settings" })]	
	[WritableValue]
	public bool ShowConfiguration
	{
		get { return showConfiguration; }
		set
		{
			if (showConfiguration == value)
				return;
			showConfiguration = value;
			OnPropertyChanged(nameof(ShowConfiguration));
		}
	}

	[WritableValue]
	[PropertyClassification(21, "Allow Customization", new string[] { "Matrix Display Settings" })]	
	public bool AllowCustomization
	{
		get { return allowCustomization; }
		set
		{
			if (allowCustomization == value)
				return;
			allowCustomization = value;
			OnPropertyChanged(nameof(AllowCustomization));
		}
	}

	/// <summary>
	/// Persisted by Read and Save under its own property name. A stream without that key loads
	/// InlineStartOpen, not the enum's zero value.
	/// </summary>
	[PropertyClassification(22, "Show Filters Mode", new string[] { "Matrix Display Settings" })]
	[WritableValue]
	public ShowFiltersMode ShowFiltersMode
	{
		get {return this.showFiltersMode;}
		set {
			this.showFiltersMode = value;
			OnPropertyChanged(nameof(ShowFiltersMode));
		}
	}

	/// <summary>
	/// Starting values for a new part: no event-driven refresh, IntervalBetweenEvents of 5 seconds,
	/// RefreshReportByFolder on, Grid view, 100 rows and 100 columns, and no export button. Read
	/// replaces some of these only when their keys are present.
	/// </summary>
	bool refreshOnTreeChange = false;
	bool refreshOnCurrentFolderChange = false;
	bool refreshOnAnyFolderChange = false;
	bool refreshOnContainedEntityChange = false;
	TimeSpan intervalBetweenEvents = TimeSpan.FromSeconds(5);
	bool refreshReportByFolder = true;
	DataDrillView dataDrillView = DataDrillView.Grid;
	int matrixMaxRows = 100;
	int matrixMaxColumns = 100;
	bool showExportButton = false;

	/// <summary>
	/// True as soon as any one of the four event-driven refresh flags is set. Each of those setters
	/// also raises a change for this name, because nothing else would signal that the derived value
	/// moved.
	/// </summary>
	[PropertyHidden]
	public bool ConfigureMinRefreshInterval
	{
		get
		{
			return
				this.RefreshOnAnyFolderChange ||
				this.RefreshOnContainedEntityChange ||
				this.RefreshOnCurrentFolderChange ||
				this.RefreshOnTreeChange;
		}
	}

	[WritableValue]
	[PropertyClassification(1, "Auto Refresh", new string[] { "Refresh Settings" })]	
	public bool AutoRefresh
	{
		get { return autoRefresh; }
		set
		{
			autoRefresh = value;
			OnPropertyChanged(nameof(AutoRefresh));
		}
	}

	[WritableValue]
	[PropertyClassification(2, "Refresh Time", new string[] { "Refresh Settings" })]
	[PropertyHiddenByValue(nameof(AutoRefresh), false, true)]
	public TimeSpan AutoRefreshInterval
	{
		get { return autoRefreshInterval; }
		set
		{
			autoRefreshInterval = value;
			OnPropertyChanged(nameof(AutoRefreshInterval));
		}
	}

	[WritableValue]
	[PropertyClassification(3, "On Any Folder Change", new string[] { "Refresh Settings" })]
	public bool RefreshOnAnyFolderChange
	{
		get { return refreshOnAnyFolderChange; }
		set
		{
			if (refreshOnAnyFolderChange == value)
				return;
			refreshOnAnyFolderChange = value;
			OnPropertyChanged(nameof(RefreshOnAnyFolderChange));
			OnPropertyChanged(nameof(ConfigureMinRefreshInterval));
		}
	}

	[WritableValue]
	[PropertyClassification(4, "On Contained Entity Change", new string[] { "Refresh Settings" })]
	public bool RefreshOnContainedEntityChange
	{
		get { return refreshOnContainedEntityChange; }
		set
		{
			if (refreshOnContainedEntityChange == value)
				return;
			refreshOnContainedEntityChange = value;
			OnPropertyChanged(nameof(RefreshOnContainedEntityChange));
			OnPropertyChanged(nameof(ConfigureMinRefreshInterval));
		}
	}

	[WritableValue]
	[PropertyClassification(5, "On Current Folder Change", new string[] { "Refresh Settings" })]
	public bool RefreshOnCurrentFolderChange
	{
		get { return refreshOnCurrentFolderChange; }
		set
		{
			if (refreshOnCurrentFolderChange == value)
				return;
			refreshOnCurrentFolderChange = value;
			OnPropertyChanged(nameof(RefreshOnCurrentFolderChange));
			OnPropertyChanged(nameof(ConfigureMinRefreshInterval));
		}
	}

	[WritableValue]
	[PropertyClassification(6, "On Tree Change", new string[] { "Refresh Settings" })]
	public bool RefreshOnTreeChange
	{
		get { return refreshOnTreeChange; }
		set
		{
			if (refreshOnTreeChange == value)
				return;
			refreshOnTreeChange = value;
			OnPropertyChanged(nameof(RefreshOnTreeChange));
			OnPropertyChanged(nameof(ConfigureMinRefreshInterval));
		}
	}

	/// <summary>
	/// Has no WritableValue attribute and is persisted under _intervalBetweenEvents. A stream
	/// without that key leaves the current value, which is 5 seconds on a new part.
	/// </summary>
	[PropertyClassification(7, "Minimum Refresh Interval", new string[] { "Refresh Settings" })]
	[PropertyHiddenByValue(nameof(ConfigureMinRefreshInterval), true, false)]
	public TimeSpan IntervalBetweenEvents
	{
		get { return intervalBetweenEvents; }
		set
		{
			intervalBetweenEvents = value;
			OnPropertyChanged(nameof(IntervalBetweenEvents));
		}
	}

	/// <summary>
	/// Persisted by Read and Save under _refreshReportByFolder. It starts true, and a stream
	/// without that key leaves the current value.
	/// </summary>
	[PropertyClassification(8, "Report Update For Folder", new string[] { "Refresh Settings" })]
	public bool RefreshReportByFolder
	{
		get { return refreshReportByFolder; }
		set
		{
			if (refreshReportByFolder == value)
				return;
			refreshReportByFolder = value;
			OnPropertyChanged(nameof(RefreshReportByFolder));
		}
	}

	[WritableValue]
	[PropertyClassification(9, "Report Key Update For Folder", new string[] { "Refresh Settings" })]
	public bool RefreshReportByFolderAndKey
	{
		get { return refreshReportByFolderAndKey; }
		set
		{
			if (refreshReportByFolderAndKey == value)
				return;
			refreshReportByFolderAndKey = value;
			OnPropertyChanged(nameof(RefreshReportByFolderAndKey));
			// EditReportKeys reads both this flag and RefreshReportByKey, so both setters announce
			// it.
			OnPropertyChanged(nameof(EditReportKeys));
		}
	}

	[WritableValue]
	[PropertyClassification(10, "Report Key Update", new string[] { "Refresh Settings" })]
	public bool RefreshReportByKey
	{
		get { return refreshReportByKey; }
		set
		{
			if (refreshReportByKey == value)
				return;
			refreshReportByKey = value;
			OnPropertyChanged(nameof(RefreshReportByKey));
			OnPropertyChanged(nameof(EditReportKeys));
		}
	}

	/// <summary>
	/// Example: RefreshReportByFolderAndKey false with RefreshReportByKey true gives true; only
	/// both false gives false. The visibility attribute of RefreshReportKeys references this flag.
	/// </summary>
	[PropertyHidden]
	public bool EditReportKeys
	{
		get
		{
			return
				this.RefreshReportByFolderAndKey ||
				this.RefreshReportByKey;
		}
	}

	/// <summary>
	/// The setter stores the array reference it is given, with no copy and no equality guard.
	/// </summary>
	[WritableValue]
	[PropertyClassification(11, "Report Keys", new string[] { "Refresh Settings" })]
	[PropertyHiddenByValue(nameof(EditReportKeys), true, false)]
	public string[] RefreshReportKeys
	{
		get { return refreshReportKeys; }
		set
		{
			refreshReportKeys = value;
			OnPropertyChanged(nameof(RefreshReportKeys));
		}
	}

	/// <summary>
	/// Its visibility attribute references ShowSilverpartHeader. The extra notification uses the
	/// literal name IsExportButtonVisible, which, unlike nameof, is not checked when the code is
	/// compiled.
	/// </summary>
	[PropertyHiddenByValue(nameof(ShowSilverpartHeader), false, true)]
	[WritableValue]
	[PropertyClassification(7, "Show Export As", new string[] { "Behavior" })]
	public bool ShowExportButton
	{
		get => showExportButton;
		set
		{
			if (showExportButton == value)
				return;
			showExportButton = value;
			OnPropertyChanged(nameof(ShowExportButton));
			OnPropertyChanged("IsExportButtonVisible");
		}
	}

	#endregion

	/// <summary>
	/// Loads the base class's settings first, then the explicitly keyed ones. Each key is checked
	/// with ContainsValue, so data saved without it still loads. Missing keys give InlineStartOpen,
	/// Grid and 1, while the interval and folder flag keep their current values.
	/// </summary>
	void IWritable.Read(ReadStream stream)
	{
		base.Read(stream);
		// The key is the property name produced by nameof. Renaming ShowFiltersMode would change
		// the key, and data stored under the old name would then load with the default.
		if (stream.ContainsValue(nameof(ShowFiltersMode)))
			this.showFiltersMode = stream.GetValue<ShowFiltersMode>(nameof(ShowFiltersMode));
		else
			this.showFiltersMode = ShowFiltersMode.InlineStartOpen;
		// These values are written to the fields directly, so no change notifications fire while
		// loading.
		if (stream.ContainsValue("_dataDrillView"))
			this.dataDrillView = stream.GetValue<DataDrillView>("_dataDrillView");
		else
			this.dataDrillView = DataDrillView.Grid;
		if (stream.ContainsValue("_intervalBetweenEvents"))
			this.intervalBetweenEvents = stream.GetValue<TimeSpan>("_intervalBetweenEvents");
		if (stream.ContainsValue("_refreshReportByFolder"))
			this.refreshReportByFolder = stream.GetValue<bool>("_refreshReportByFolder");
		// This assignment goes through the property setter instead, so a stored negative count
		// becomes 1 and a change notification may fire.
		if (stream.ContainsValue("_itemsAcrossIntersection"))
			ItemsAcrossIntersection = stream.GetValue<int>("_itemsAcrossIntersection");
		else
			ItemsAcrossIntersection = 1;
	}

	/// <summary>
	/// Writes the base class's settings, then the same five keys that Read checks, so a Save
	/// followed by a Read restores them. Any key added here needs a matching branch in Read.
	/// </summary>
	void IWritable.Save(WriteStream stream)
	{
		base.Save(stream);
		stream.Add(nameof(ShowFiltersMode), showFiltersMode);
		stream.Add("_dataDrillView", dataDrillView);
		stream.Add("_intervalBetweenEvents", intervalBetweenEvents);
		stream.Add("_refreshReportByFolder", refreshReportByFolder);
		stream.Add("_itemsAcrossIntersection", ItemsAcrossIntersection);
	}

	#region Export API
	/// <summary>
	/// Looks for the report context id in the export context's runtime data, stored under this
	/// part's component id string as a pair named ReportContextId, the same name RuntimeData uses.
	/// If nothing usable is found, it falls back to GetReportViewContextId.
	/// </summary>
	public TorveNor.Design.Page.Layouts.ExportElement Export(TorveNor.Design.Page.PrintExportContext context)
	{
		var reportViewContextId = string.Empty;
		if (context != null && context.RuntimeData != null)
		{
			var componentId = ComponentId.ToString();
			if (context.RuntimeData.ContainsKey(componentId))
			{
				// A null entry for this component is read as an empty array, so FirstOrDefault
				// returns null instead of throwing.
				var contextRuntimeData = (context.RuntimeData[componentId] ?? new TorveNor.ServiceLayer.Services.ContextData.DataPair[0]);
				var idPair = contextRuntimeData.FirstOrDefault(dp => dp.Name == "ReportContextId");

				// The as-cast yields null when OutputValue is not a string, and that null also
				// triggers the fallback below.
				if (idPair != null)
				{
					// Retrieve the data pair with the key of "ReportContextId"
					reportViewContextId = idPair.OutputValue as string;
				}
			}
		}

		if (string.IsNullOrWhiteSpace(reportViewContextId))
		{
			// Fallback to the live context id, if a report is currently loaded for export.
			reportViewContextId = this.GetReportViewContextId();
		}
		
		// ReportId comes from this part's configuration; only the context id is taken from runtime
		// data.
		return ExportMatrixToHtml(context, ReportId, reportViewContextId);
	}

	/// <summary>
	/// Builds the export element from the context's folder id, the given report id and an optional
	/// report context id. Because it reads context.FolderId, it needs a non-null context.
	/// </summary>
	internal static TorveNor.Design.Page.Layouts.ExportElement ExportMatrixToHtml(TorveNor.Design.Page.PrintExportContext context, string reportId, string reportContextId = null)
	{
		return new TorveNor.Design.Page.Layouts.ExportMatrixView
		{
			FolderId = context.FolderId,
			ReportId = reportId,
			ReportContextId = reportContextId,
		};
	}
	#endregion Export API

	#region IPrintExportEx
	/// <summary>
	/// Export looks up runtime data under this same ToString form of ComponentId, so the two
	/// strings must match.
	/// </summary>
	string TorveNor.Design.Page.IPrintExportEx.ComponentId
	{
		get { return base.ComponentId.ToString(); }
	}

	/// <summary>
	/// Retrieves runtime-only data helpful in locating the report display in an export.
	/// </summary>
	public TorveNor.ServiceLayer.Services.ContextData.DataPair[] RuntimeData
	{
		get
		{
			var dataPairs = new System.Collections.Generic.List<TorveNor.ServiceLayer.Services.ContextData.DataPair>();

			string reportViewContextId = GetReportViewContextId();
			// A null or blank context id adds nothing, and the method then returns an empty array,
			// not null.
			if (!string.IsNullOrWhiteSpace(reportViewContextId))
			{
				dataPairs.Add(new TorveNor.ServiceLayer.Services.ContextData.DataPair
				{
					Name = "ReportContextId",
					OutputValue = reportViewContextId
				});
			}

			return dataPairs.ToArray();
		}
	}
	#endregion

	/// <summary>
	/// Retrieves a list of data usages referenced by this element. This is used to help document
	/// the design time parts so that there are cross reference informations for data. 
	/// </summary>
	/// <returns>List of data usages if the component has any, or NULL.</returns>
	public TorveNor.Design.ElementUsageData[] GetElementUsages()
	{
		// Returns null, not an empty array, when no report is chosen, so callers must handle null.
		// Otherwise it returns a single entry that links the report id with the role Report.
		if (string.IsNullOrWhiteSpace(this.ReportId))
		{
			return null;
		}

		return new[]
		   {
			   new TorveNor.Design.ElementUsageData
			   {
				   ToEntityId = ReportId,
				   Role = "Report",
		       }
		   };
	}

	string GetReportViewContextId()
	{
		return null;
	}
}

}
