/*
 * Turns matrix report output and sub-calculation field definitions into values for charts.
 * GetTotalAggregations lazily yields each sub-total field's computed value where the last "Total"
 * closure row meets the column named after that field. GetSeriesList yields the field output names
 * in order. GetGroupAggregation rewrites aggregated items in place so each carries its matching
 * field's format. The methods share no state and only read or change the arguments passed in.
 */
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.SubcalcFields;
using ZalvoVia.Mvc.Host.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class GridHelper
    {
        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. A null Aggregations gives
        /// an empty sequence instead of throwing at call time.
        /// </summary>
        public IEnumerable<AggregationView> GetTotalAggregations(Output Aggregations, List<SubCalcFieldDefinition> subTotalFields)
        {
            if (Aggregations == null)
            {
                yield break;
            }

            // LastOrDefault picks the final closure row named "Total" if several exist. With none,
            // the method yields nothing.
            DataDimension rowTotalDimension = Aggregations.Rows.LastOrDefault(item =>
                                                item.DimensionType == DataDimensionType.Closure && item.Name == "Total");

            if (rowTotalDimension != null)
            {
                foreach (var subTotal in subTotalFields)
                {
                    DataDimension columnTotalDimension = Aggregations.Columns.FirstOrDefault(item => item.Name == subTotal.OutputName);
                    if (columnTotalDimension != null)
                    {
                        // Every intersection is scanned for each field, so a field yields once per
                        // intersection that matches both dimension ids. Output order follows
                        // subTotalFields, then IntersectionData.
                        foreach (IntersectionData data in Aggregations.IntersectionData)
                        {
                            if (data.Column.DimensionId == columnTotalDimension.DimensionId && data.Row.DimensionId == rowTotalDimension.DimensionId)
                            {
                                yield return new AggregationView(subTotal, data.ComputedValue);
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable<string> GetSeriesList(List<SubCalcFieldDefinition> subTotalFields)
        {
            foreach (var subTotal in subTotalFields)
            {
                yield return subTotal.OutputName;
            }
        }

        public Dictionary<ChartSource.PathInfo, Dictionary<String,
            List<AggregatedDataItem>>> GetGroupAggregation(Dictionary<ChartSource.PathInfo, Dictionary<String,
                List<AggregatedDataItem>>> aggData, List<SubCalcFieldDefinition> subCallField)
        {
            Dictionary<ChartSource.PathInfo, Dictionary<String,
                List<AggregatedDataItem>>> rebuildDatad = new Dictionary<ChartSource.PathInfo, Dictionary<String, List<AggregatedDataItem>>>();
            foreach (var rowGroup in aggData)
            {
                foreach (var dataItem in rowGroup.Value)
                {
                    // If several fields share an output name, the first one wins. Keys that match
                    // no field leave their items untouched.
                    SubCalcFieldDefinition calc = subCallField.FirstOrDefault(c => c.OutputName == dataItem.Key);
                    if (calc != null)
                    {
                        string s = calc.Format;
                        for (int i = 0; i < dataItem.Value.Count; i++)
                        {
                            // The item is replaced rather than edited: intersection, label, value
                            // and navigable flag are copied, and the field's Format is taken in
                            // place of the item's own.
                            AggregatedDataItem item =new AggregatedDataItem(dataItem.Value[i].Intersection, dataItem.Value[i].Label, dataItem.Value[i].Value, s, dataItem.Value[i].Navigable);
                            dataItem.Value[i] = item;
                        }
                    }
                }
                // The inner dictionary is added by reference, so the returned map and aggData
                // share the rewritten lists.
                rebuildDatad.Add(rowGroup.Key, rowGroup.Value);
            }
            return rebuildDatad;
        }
    }
}
