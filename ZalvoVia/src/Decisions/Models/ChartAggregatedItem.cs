/*
 * Turns one AggregatedDataItem from a matrix into a flat chart point. It copies the label, value
 * and navigability and records the row and column names of the item's intersection. It also builds
 * a path key from the column name and the item's path, and a title from the full parent chains of
 * the column and row. A colour can be worked out from user-defined colour pairs or from the colour
 * of a matching sub-calculation field.
 */
using System.Linq;
using System.Text;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer.Services.ContextData;

namespace Decisions.Models
{
    public class ChartAggregatedItem
    {
        public string Label { get; private set; }
        public object Value { get; private set; }
        public bool Navigable { get; private set; }
        public string ColorString { get; set; }
        public string IntersectionDataKey { get; private set; }
        public string Title { get; private set; }
        public string RowName { get; private set; }
        public string ColumnName { get; private set; }

        /// <summary>
        /// Reads Intersection.Row and Intersection.Column with no null checks, so the item must
        /// come with both.
        /// </summary>
        public ChartAggregatedItem(AggregatedDataItem aggregatedDataItem)
        {
            IntersectionDataKey = GenrateKey(aggregatedDataItem);
            Label = aggregatedDataItem.Label;
            Value = aggregatedDataItem.Value;
            Navigable = aggregatedDataItem.Navigable;
            RowName = aggregatedDataItem.Intersection.Row.Name;
            ColumnName = aggregatedDataItem.Intersection.Column.Name;

            SetTitle(aggregatedDataItem.Intersection);
        }

        /// <summary>
        /// Starts with a fixed prefix, then appends the column name and each path element, each
        /// after a slash. For example, column "Sales" with path ["North","Q1"] gives
        /// "chart_unique_path/Sales/North/Q1".
        /// </summary>
        public static string GenrateKey(AggregatedDataItem aggregatedDataItem)
        {
            var aggregationSetName = aggregatedDataItem.Intersection.Column.Name;
            var builder = new StringBuilder("chart_unique_path");
            builder.AppendFormat("/{0}", aggregationSetName);

            foreach(var path in aggregatedDataItem.Path)
            {
                builder.AppendFormat("/{0}", path);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Prefixes each name with its ancestors, joined by " &gt; ". For example, column "Revenue"
        /// under "Totals" with row "East" gives "Totals &gt; Revenue x East data". A blank column
        /// title drops the " x " part, and if both titles are blank the result is " data".
        /// </summary>
        private void SetTitle(IntersectionData intersection)
        {
            string columnTitle = intersection.Column.Name;
            DataDimension parent = intersection.Column.Parent;
            while (parent != null)
            {
                columnTitle = parent.Name + " > " + columnTitle;
                parent = parent.Parent;
            }

            string rowTitle = intersection.Row.Name;
            parent = intersection.Row.Parent;
            while (parent != null)
            {
                rowTitle = parent.Name + " > " + rowTitle;
                parent = parent.Parent;
            }

            Title = string.Format("{0}{1} data", string.IsNullOrWhiteSpace(columnTitle) ? string.Empty : string.Format("{0} x ", columnTitle),
                string.IsNullOrWhiteSpace(rowTitle) ? string.Empty : rowTitle);
        }

        /// <summary>
        /// Returns at once when item or fieldsDefinitions is null, even if user colours are
        /// supplied. A user-defined pair whose Name equals the item label wins. Otherwise, the
        /// field whose OutputName matches the row name (when useRow is true) or the column name
        /// supplies the colour. ColorString is left unchanged when neither source gives a colour.
        /// </summary>
        void UpdateSourceColors(AggregatedDataItem item, bool useRow, SubCalcFieldDefinition[] fieldsDefinitions, bool useUserDefinedColors, DataPair[] userDefinedColors)
        {
            if (item == null || fieldsDefinitions == null)
            {
                return;
            }
            Silverlight.UI.Utilities.DesignerColor Color = null;
            if (useUserDefinedColors)
            {
                var ColorPair = (userDefinedColors ?? new DataPair[] { }).FirstOrDefault(pair => pair.Name == item.Label.ToString());
                if (ColorPair != null)
                {
                    Color = ColorPair.OutputValue as Silverlight.UI.Utilities.DesignerColor;
                }
            }
            if (Color == null)
            {
                if (item.Intersection == null) return;
                SubCalcFieldDefinition t = null;
                if (useRow)
                {
                    if (item.Intersection.Row != null)
                        t = fieldsDefinitions.FirstOrDefault(f => f.OutputName == item.Intersection.Row.Name);
                }
                else
                {
                    if (item.Intersection.Column != null) t = fieldsDefinitions.FirstOrDefault(f => f.OutputName == item.Intersection.Column.Name);
                }

                if (t != null && t.Color != null)
                {
                    Color = t.Color;
                }

            }

            if (Color != null) ColorString = Color.GetColorString();

        }
    }
}
