/*
 * Static helpers that turn a report definition and a view configuration into data. Select loads
 * entities, or takes a given source, then filters and orders them. GetPage slices that list into a
 * page of rows keyed by column. Aggregate and ComputeMatrix group the same list into nested
 * headings, with one computed value per heading and column. Field values are read by reflection
 * and compared as invariant-culture text, and all filtering and sorting is done in memory on the
 * enumerable in hand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>
    /// Builds a report from its stored entities: selects them by the configuration's filter values, column
    /// filters and text filter, orders them by its groups then its sorts, cuts a page into rows of its columns, and
    /// sums them up by headings of field values (the groups' sub-totals, the matrix).
    /// </summary>
    public static class ReportBuilder
    {
        /// <summary>
        /// The entities (of <paramref name="source"/> when given) that the configuration shows, in its order. A column
        /// without its type takes the type of its field.
        /// </summary>
        public static List<object> Select(ReportDefinition definition, ReportViewConfiguration configuration, IEnumerable<object> source = null)
        {
            // The entity type is looked up by its full name. Without it no field can be read, so
            // an unknown type throws instead of returning an empty list.
            Type type = TypeUtilities.FindTypeByFullName(definition.EntityTypeName);
            if (type == null)
                throw new InvalidOperationException("The report's data source type is not found: " + definition.EntityTypeName);
            // A given source, such as a snapshot's deserialized rows, replaces the fetch entirely.
            IEnumerable<object> rows = source ?? new DynamicORM().Fetch(type, false, false);
            ReportColumnInfo[] columns = configuration.Columns ?? new ReportColumnInfo[0];
            // Fills in missing column types from the entity's property, matched
            // case-insensitively, by changing the configuration's own column objects. A field with
            // no such property leaves the type null.
            foreach (ReportColumnInfo column in columns.Where(c => c.FullTypeName == null))
            {
                PropertyInfo property = type.GetProperty(column.FieldName ?? string.Empty, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                column.FullTypeName = property == null ? null : property.PropertyType.FullName;
            }
            // Each filter value must equal its field's value as text, ignoring case, and filters
            // are ANDed. A filter's Name is a column id, or is used as the field name itself when
            // no column has that id.
            foreach (DataPair filter in configuration.FilterValues ?? new DataPair[0])
            {
                // Computed once per filter rather than once per row. Because they are declared
                // inside the loop, each deferred Where keeps its own pair.
                string field = FieldOf(columns, filter.Name), wanted = Text(filter.OutputValue);
                rows = rows.Where(r => string.Equals(Text(GetValue(r, field)), wanted, StringComparison.OrdinalIgnoreCase));
            }
            // A column's filter text is a case-insensitive substring test on that column's value.
            // A null value becomes the empty string and fails any non-empty filter text.
            foreach (ReportColumnInfo column in columns.Where(c => !string.IsNullOrEmpty(c.FilterText)))
                rows = rows.Where(r => Text(GetValue(r, column.FieldName)).IndexOf(column.FilterText, StringComparison.OrdinalIgnoreCase) >= 0);
            string search = configuration.TextFilter;
            // The text filter keeps a row when any column's value contains the search text; with
            // no columns, every row is dropped.
            if (!string.IsNullOrEmpty(search))
                rows = rows.Where(r => columns.Any(c => Text(GetValue(r, c.FieldName)).IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0));

            IOrderedEnumerable<object> ordered = null;
            // Groups come first so that rows of one group stay together, then sorts order rows
            // within them; Distinct stops an id in both lists from being applied twice. Each id
            // resolves to a column by ID, then by field name, and otherwise is used as the field
            // name itself with ascending order.
            foreach (string id in (configuration.Groups ?? new string[0]).Concat(configuration.Sorts ?? new string[0]).Distinct())
            {
                ReportColumnInfo column = columns.FirstOrDefault(c => c.ID == id) ?? columns.FirstOrDefault(c => c.FieldName == id);
                string field = column == null ? id : column.FieldName;
                bool descending = column != null && column.SortingOrder == SortOrder.Descending;
                Func<object, object> key = r => GetValue(r, field);
                if (ordered == null)
                    ordered = descending ? rows.OrderByDescending(key, Comparer<object>.Default) : rows.OrderBy(key, Comparer<object>.Default);
                else
                    ordered = descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default);
            }
            // ToList runs all the deferred filters and the ordering once, here. With no groups or
            // sorts, the source order is kept.
            return (ordered ?? rows).ToList();
        }

        /// <summary>The rows of page <paramref name="pageIndex"/> (all rows when paging is off or has no size).</summary>
        public static ReportViewResult GetPage(List<object> rows, ReportViewConfiguration configuration, int pageIndex, out int pageCount)
        {
            // Paging applies unless UsePaging is explicitly false, and only with a positive
            // RowsPerPage; otherwise the whole list is one page. Math.Max keeps that page size at
            // least 1 for an empty list, so the division below never divides by zero.
            int perPage = configuration.UsePaging != false && configuration.RowsPerPage > 0 ? configuration.RowsPerPage.Value : Math.Max(1, rows.Count);
            // Ceiling division with a minimum of one page: 25 rows at 10 per page gives (25+9)/10
            // = 3 pages, and 0 rows gives 1.
            pageCount = Math.Max(1, (rows.Count + perPage - 1) / perPage);
            ReportColumnInfo[] columns = configuration.Columns ?? new ReportColumnInfo[0];
            return new ReportViewResult
            {
                Columns = columns,
                RowCount = rows.Count,
                Rows = rows.Skip(pageIndex * perPage).Take(perPage).Select(r => new ReportRow
                {
                    EntityActions = new[] { new EntityReportAction { EntityID = ORMPrimaryKeyFieldAttribute.GetKeyOnObject(r, false), EntityTypeName = r.GetType().FullName } },
                    Data = columns.Select(c => new DataPair(c.ID ?? c.FieldName, GetValue(r, c.FieldName))).ToArray()
                }).ToArray()
            };
        }

        /// <summary>
        /// The sub-totals of the groups: a row heading per group value (nested group by group, the
        /// "Total" closure last), a column per sub-total (a count when the report has none).
        /// </summary>
        public static Output Aggregate(List<object> rows, ReportViewConfiguration configuration, SubCalcFieldDefinition[] subTotals)
        {
            // With no sub-totals, a single count column is used, so the totals grid always has a
            // column.
            if (ArrayUtilities.IsEmpty(subTotals))
                subTotals = new[] { new SubCalcFieldDefinition { OutputName = "Count", TypeOfCalc = CalculationType.Count } };
            // Group ids become field names through the columns, the same mapping that Select uses
            // for filters.
            string[] fields = (configuration.Groups ?? new string[0]).Select(g => FieldOf(configuration.Columns, g)).ToArray();
            DataDimension[] columns = subTotals.Select(s => new DataDimension { DimensionId = s.OutputName, Name = s.OutputName }).ToArray();
            // Every sub-total column covers all the rows, each with its own copy of the list, so a
            // cell's rows are just its row heading's rows. Passing true adds a Total heading over
            // everything.
            return Compute(rows, fields, columns.Select((c, i) => Tuple.Create(c, new List<object>(rows), subTotals[i])).ToArray(), true);
        }

        /// <summary>The matrix: row and column headings by the definition's fields, each cell its value (a count without one).</summary>
        public static Output ComputeMatrix(List<object> rows, ReportDefinition definition)
        {
            // Without a matrix value, each cell is a row count.
            SubCalcFieldDefinition value = definition.MatrixValue ?? new SubCalcFieldDefinition { TypeOfCalc = CalculationType.Count };
            Dictionary<DataDimension, List<object>> columns = new Dictionary<DataDimension, List<object>>();
            // Builds the nested column headings and records each heading's rows in columns. Only
            // leaf headings (null Children) become value columns below, while the nested tree is
            // returned as output.Columns.
            DataDimension[] top = Dimensions(rows, definition.MatrixColumnFields ?? new string[0], 0, null, columns);
            Output output = Compute(rows, definition.MatrixRowFields ?? new string[0],
                columns.Where(c => c.Key.Children == null).Select(c => Tuple.Create(c.Key, c.Value, value)).ToArray(), false);
            output.Columns = top;
            return output;
        }

        /// <summary>Whether a row lies under a heading: its field values equal the heading's names, depth by depth.</summary>
        public static bool IsUnder(object row, DataDimension dimension, string[] fields)
        {
            // Walks up the Parent chain to build the path from the top heading down to this one,
            // so that path[i] pairs with fields[i].
            List<DataDimension> path = new List<DataDimension>();
            for (DataDimension d = dimension; d != null; d = d.Parent)
                path.Insert(0, d);
            // The Total closure heading matches every row.
            if (path.Count > 0 && path[0].DimensionType == DataDimensionType.Closure)
                return true;
            // A heading deeper than the field list cannot match. With fields Region, Year, the
            // heading North/2020 matches a row whose Region text is North and whose Year text is
            // 2020.
            return path.Count <= fields.Length && path.Select((d, i) => Text(GetValue(row, fields[i])) == d.Name).All(x => x);
        }

        /// <summary>
        /// Maps a column id to its field name; an unknown id, or null columns, returns the id
        /// itself.
        /// </summary>
        public static string FieldOf(ReportColumnInfo[] columns, string id)
        {
            ReportColumnInfo column = columns == null ? null : columns.FirstOrDefault(c => c.ID == id);
            return column == null ? id : column.FieldName;
        }

        public static object GetValue(object entity, string field)
        {
            if (entity == null || string.IsNullOrEmpty(field)) return null;
            // Non-public members and case-insensitive names are accepted. A property wins over a
            // field of the same name, and a missing member gives null rather than an error.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
            PropertyInfo property = entity.GetType().GetProperty(field, flags);
            if (property != null) return property.GetValue(entity, null);
            FieldInfo member = entity.GetType().GetField(field, flags);
            return member == null ? null : member.GetValue(entity);
        }

        private static string Text(object value)
        {
            // Invariant culture keeps numbers and dates in one form for comparing and for heading
            // names. Null becomes empty, so null and empty values fall under the same heading.
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        private static Output Compute(List<object> rows, string[] rowFields, Tuple<DataDimension, List<object>, SubCalcFieldDefinition>[] columns, bool total)
        {
            // map collects every heading at every depth with its rows, so nested headings get
            // cells as well as leaves.
            Dictionary<DataDimension, List<object>> map = new Dictionary<DataDimension, List<object>>();
            List<DataDimension> top = new List<DataDimension>(Dimensions(rows, rowFields, 0, null, map) ?? new DataDimension[0]);
            if (total)
            {
                DataDimension closure = new DataDimension { DimensionId = "Total", Name = "Total", DimensionType = DataDimensionType.Closure };
                top.Add(closure);
                // The closure covers every row, so its cells are the grand totals.
                map[closure] = rows;
            }
            List<IntersectionData> cells = new List<IntersectionData>();
            // One cell per pair of row heading and column. A cell's rows are those of the heading
            // that are also in the column's list; Intersect relies on the entities' equality and
            // drops duplicates.
            foreach (KeyValuePair<DataDimension, List<object>> row in map)
                foreach (Tuple<DataDimension, List<object>, SubCalcFieldDefinition> column in columns)
                {
                    List<object> under = row.Value.Intersect(column.Item2).ToList();
                    cells.Add(new IntersectionData
                    {
                        Id = row.Key.DimensionId + "|" + column.Item1.DimensionId,
                        Row = row.Key,
                        Column = column.Item1,
                        DataRowCount = under.Count,
                        ComputedValue = Calculate(under, column.Item3)
                    });
                }
            return new Output { Rows = top.ToArray(), Columns = columns.Select(c => c.Item1).ToArray(), IntersectionData = cells.ToArray() };
        }

        /// <summary>
        /// Recursively groups rows by the field at each depth, with depth 0 the outermost. It
        /// returns null once past the last field, and that null marks a heading as a leaf.
        /// </summary>
        private static DataDimension[] Dimensions(List<object> rows, string[] fields, int depth, DataDimension parent, Dictionary<DataDimension, List<object>> map)
        {
            if (depth == fields.Length) return null;
            return rows.GroupBy(r => Text(GetValue(r, fields[depth]))).Select(g =>
            {
                // Ids chain the parents' ids with slashes, so equal names under different parents
                // stay distinct: North/2020 and South/2020.
                DataDimension d = new DataDimension { DimensionId = (parent == null ? "" : parent.DimensionId + "/") + g.Key, Name = g.Key, Parent = parent };
                map[d] = g.ToList();
                d.Children = Dimensions(map[d], fields, depth + 1, d, map);
                return d;
            }).ToArray();
        }

        private static decimal? Calculate(List<object> rows, SubCalcFieldDefinition calc)
        {
            // Count counts all the rows, nulls included. The other kinds use the non-null values
            // of the calc's field, converted to decimal.
            if (calc.TypeOfCalc == CalculationType.Count) return rows.Count;
            decimal[] values = rows.Select(r => GetValue(r, calc.FieldName)).Where(v => v != null)
                .Select(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture)).ToArray();
            // No non-null value gives null rather than zero.
            if (values.Length == 0) return null;
            switch (calc.TypeOfCalc)
            {
                case CalculationType.Sum: return values.Sum();
                case CalculationType.Average: return values.Average();
                case CalculationType.Minimum: return values.Min();
                // Any other calculation type falls through to the maximum.
                default: return values.Max();
            }
        }
    }
}
