using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using TorveNor.Design.Report.Matrix;
using Newtonsoft.Json;
using Models = ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using Controllers = ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using Helpers = ZalvoVia.Mvc.Host.Helpers;

/// <summary>
/// IsReference = false makes Newtonsoft.Json write each holder in full instead of as $id/$ref
/// references.
/// </summary>
[JsonObject(IsReference = false)]
public class IntersectionDataHolder
{
    /// <summary>
    /// For lookups to succeed, this must equal the id built by the recompute methods for the same
    /// cell.
    /// </summary>
    private string _CellId;
    private IntersectionData _IntersectionData;
    private IntersectionDataParentType _IntersectionDataParentType;
    
    public string CellId
    {
        get { return _CellId; }
        set { _CellId = value; }
    }

    public IntersectionData IntersectionData
    {
        get { return _IntersectionData; }
        set { _IntersectionData = value; }
    }

    public IntersectionDataParentType IntersectionDataParentType
    {
        get { return _IntersectionDataParentType; }
        set { _IntersectionDataParentType = value; }
    }
}

/// <summary>
/// Carries the report context id, the cell id and the parent type that GetIntersectionDataHolder
/// needs to find or rebuild a cell's data.
/// </summary>
public class IntersectionDataHolderGetter
{
    private string _ReportContextId;
    private string _IntersectCellId;
    private IntersectionDataParentType _IntersectionDataParentType;

    /// <summary>
    /// This holds the necessary information in order to get the intersection data.
    /// </summary>
    /// <param name="reportContextId">The value to set to the ReportContext property.</param>
    /// <param name="intersectCellId">The value to set to the IntersectCell property.</param>
    /// <param name="intersectionDataParentType">The value to set to the IntersectionDataParentType property.</param>
    public IntersectionDataHolderGetter(string reportContextId, string intersectCellId, IntersectionDataParentType intersectionDataParentType)
    {
        ReportContextId = reportContextId;
        IntersectCellId = intersectCellId;
        IntersectionDataParentType = intersectionDataParentType;
    }

    public string ReportContextId
    {
        get { return _ReportContextId; }
        set { _ReportContextId = value; }
    }

    public string IntersectCellId
    {
        get { return _IntersectCellId; }
        set { _IntersectCellId = value; }
    }
    
    /// <summary>
    /// This indicates what type of object is the owner of the intersection data.
    /// </summary>
    public IntersectionDataParentType IntersectionDataParentType
    {
        get { return _IntersectionDataParentType; }
        set { _IntersectionDataParentType = value; }
    }
}

/// <summary>
/// The base parent type is always Chart, so a cache miss is rebuilt through the chart path from
/// ChartArrayModel.
/// </summary>
public class ChartIntersectionDataHolderGetter : IntersectionDataHolderGetter
{
    private Decisions.Models.ChartArrayModel _ChartArrayModel;

    /// <summary>
    /// This holds the necessary information in order to get the intersection data.
    /// For the Chart-based scenarios.
    /// </summary>
    /// <param name="reportContextId">The value to set to the ReportContext property.</param>
    /// <param name="intersectCellId">The value to set to the IntersectCell property.</param>
    /// <param name="chartArrayModel">The value to set to the ChartArrayModel property.</param>
    public ChartIntersectionDataHolderGetter(string reportContextId, string intersectCellId, Decisions.Models.ChartArrayModel chartArrayModel)
        : base(reportContextId, intersectCellId, IntersectionDataParentType.Chart)
    {
        ChartArrayModel = chartArrayModel;
    }

    public Decisions.Models.ChartArrayModel ChartArrayModel
    {
        get { return _ChartArrayModel; }
        set { _ChartArrayModel = value; }
    }
}

public class IntersectionDataHelper
{
    /// <summary>
    /// The outer key is the session key and the inner key is the report context id. Both time spans
    /// are fifteen minutes. When an entry has lapsed, GetIntersectionDataHolder rebuilds it on
    /// demand.
    /// </summary>
    static TorveNor.TimeBoundCache<string, Dictionary<string, List<IntersectionDataHolder>>> IntersectionDataHolderDictionary = new TorveNor.TimeBoundCache<string, Dictionary<string, List<IntersectionDataHolder>>>(TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(15));

    /// <summary>
    /// Stores a intersectionDataHolder under a reportContextId in a datastructure accessible to users logged in the same host.
    /// </summary>
    /// <param name="reportContextId">The report context id, as obtained from the ReportContext type, e.g.: ReportRun.ReportContext.</param>
    /// <returns>True if the operation succeeded.</returns>
    public static bool Store(string reportContextId, List<IntersectionDataHolder> intersectionDataHolder)
    {
        try
        {
            // Entries are grouped under the key returned by GetSessionKey, so each call only reads
            // and writes that key's dictionary.
            string key = Models.ControlDataCache.GetSessionKey();

            Dictionary<string, List<IntersectionDataHolder>> tempDictionary = IntersectionDataHolderDictionary[key];
            // A missing session key reads back as null. The dictionary is created and then read
            // again, so the local variable refers to the stored instance.
            if (tempDictionary == null)
            {
                IntersectionDataHolderDictionary[key] = new Dictionary<string, List<IntersectionDataHolder>>();
                tempDictionary = IntersectionDataHolderDictionary[key];
            }

            // If the context id already exists, its list is replaced. A null list is stored as
            // given.
            if (!tempDictionary.ContainsKey(reportContextId))
                tempDictionary.Add(reportContextId, null);
            tempDictionary[reportContextId] = intersectionDataHolder;

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// This removes the IntersectionDataHolder and the reportContextId from the datastructure.
    /// </summary>
    /// <param name="reportContextId">The report context id, as obtained from the ReportContext type, e.g.: ReportRun.ReportContext.</param>
    /// <returns>True if the operation succeeded.</returns>
    public static bool Remove(string reportContextId)
    {
        try
        {
            string key = Models.ControlDataCache.GetSessionKey();

            Dictionary<string, List<IntersectionDataHolder>> intersectionData = IntersectionDataHolderDictionary[key];

            if (intersectionData.ContainsKey(reportContextId))
            {
                IntersectionDataHolderDictionary[key].Remove(reportContextId);
                return true;
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// This returns the intersection data stored under a report context id and a cell id.
    /// </summary>
    /// <param name="intersectionDataHolderGetter">The required object to get the information.</param>
    /// <returns>The intersection data obtained from the intersection data dictionary.</returns>
    public static IntersectionDataHolder GetIntersectionDataHolder(IntersectionDataHolderGetter intersectionDataHolderGetter)
    {
        try
        {
            string key = Models.ControlDataCache.GetSessionKey();

            Dictionary<string, List<IntersectionDataHolder>> intersectionData = IntersectionDataHolderDictionary[key];

            // A missing session dictionary or report context id triggers a rebuild of that
            // context's data before the lookup.
            if (intersectionData == null ||
                !intersectionData.ContainsKey(intersectionDataHolderGetter.ReportContextId))
            {
                // This handles the scenario of the IntersectionData being LazyLoaded.
                switch (intersectionDataHolderGetter.IntersectionDataParentType)
                {
                    case IntersectionDataParentType.Matrix:
                        List<IntersectionDataHolder> matrixHolders = RecomputeIntersectionDataForMatrix(intersectionDataHolderGetter.ReportContextId);
                        if (matrixHolders != null)
                            Store(intersectionDataHolderGetter.ReportContextId, matrixHolders);
                        break;
                    case IntersectionDataParentType.Chart:
                        // The as cast yields null when the getter is not a
                        // ChartIntersectionDataHolderGetter.
                        Store(intersectionDataHolderGetter.ReportContextId, RecomputeIntersectionForChart(intersectionDataHolderGetter as ChartIntersectionDataHolderGetter));
                        break;
                    case IntersectionDataParentType.Tile:
                        break;
                    case IntersectionDataParentType.None:
                        // No recomputing needed for none parent type.
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("intersectionDataHolderGetter");
                }
                // The dictionary is read again because Store may have created it.
                intersectionData = IntersectionDataHolderDictionary[key];
            }

            if (intersectionData != null && intersectionData.ContainsKey(intersectionDataHolderGetter.ReportContextId))
            {
                List<IntersectionDataHolder> intersectionDataHolders = intersectionData[intersectionDataHolderGetter.ReportContextId];

                // Returns null when the context is cached but no cell has this id.
                return intersectionDataHolders.FirstOrDefault(t => t.CellId == intersectionDataHolderGetter.IntersectCellId);
            }

            // When no data exists for the context, callers get an empty holder instead of null.
            // The catch below does the same for any failure.
            return new IntersectionDataHolder();
        }
        catch (Exception)
        {
            return new IntersectionDataHolder();
        }
    }

    /// <summary>
    /// Rebuilds one holder for each matrix cell. Returns null if computing the report view or
    /// preparing the matrix throws.
    /// </summary>
    private static List<IntersectionDataHolder> RecomputeIntersectionDataForMatrix(string reportContextId)
    {
        List<IntersectionDataHolder> intersectionDataHolders = new List<IntersectionDataHolder>();
        try
        {
            var context = ZalvoVia.Security.ContextHolder.GetCurrentUserContext();
            var rvs = Helpers.ServiceHolder.ReportViewService;
            Output output = rvs.ComputeReportViewInfoMatrix(context, reportContextId);
            Models.MatrixView currentMatrix = new Models.MatrixView();
            currentMatrix.PrepareData(output);

            foreach (Models.CellInfo cell in currentMatrix.MatrixInfo.Cells)
            {
                // The column index comes before the row index. For example, row "r1", column "c2",
                // column index 3 and row index 0 give "r1_c2_3_0".
                string cellId = (string.Format("{0}_{1}_{2}_{3}",
                    cell.OwningRow.Id,
                    cell.OwningColumn.Id,
                    cell.ColumnIndex,
                    cell.RowIndex));
                intersectionDataHolders.Add(new IntersectionDataHolder()
                {
                    CellId = cellId,
                    IntersectionData = cell.IntersectionData,
                    IntersectionDataParentType = IntersectionDataParentType.Matrix,
                });
            }
            
        }
        catch (Exception)
        {
            return null;
        }
        return intersectionDataHolders;
    }

    /// <summary>
    /// There is no try block here, so exceptions reach GetIntersectionDataHolder, which catches
    /// them.
    /// </summary>
    private static List<IntersectionDataHolder> RecomputeIntersectionForChart(ChartIntersectionDataHolderGetter chartIntersectionDataHolderGetter)
    {
        Dictionary<string, List<Models.AggregatedDataItem>> data = Controllers.PageController.GetChartSeries(chartIntersectionDataHolderGetter.ChartArrayModel);
        List<IntersectionDataHolder> intersectionDataHolders = new List<IntersectionDataHolder>();
        string cellId;
        
        foreach (var category in data)
        {
            foreach (Models.AggregatedDataItem item in category.Value)
            {
                // The key built here becomes the CellId, so it must match the IntersectCellId the
                // chart lookup sends.
                cellId = Decisions.Models.ChartAggregatedItem.GenrateKey(item);
                intersectionDataHolders.Add(new IntersectionDataHolder()
                {
                    CellId = cellId,
                    IntersectionData = item.Intersection,
                    IntersectionDataParentType = IntersectionDataParentType.Chart,
                });
            }
        }

        return intersectionDataHolders;
    }

}
