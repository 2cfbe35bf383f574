using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Report.Matrix;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// A chart's data from a report's aggregation output (rows: the group values, each row's path from the top group;
    /// columns: the sub-totals) or from a matrix (one dimension gives the paths, the other the series): the items by
    /// path and then by series name.
    /// </summary>
    public class ChartSource
    {
        /// <summary>The group values from the top group down to one group.</summary>
        public sealed class PathInfo : IEquatable<PathInfo>
        {
            public PathInfo(IEnumerable<string> path)
            {
                Path = (path ?? new string[0]).ToArray();
            }

            public string[] Path { get; private set; }

            public bool IsEmpty { get { return Path.Length == 0; } }

            public bool Equals(PathInfo other)
            {
                return other != null && Path.SequenceEqual(other.Path);
            }

            public override bool Equals(object obj) { return Equals(obj as PathInfo); }

            public override int GetHashCode() { return string.Join("|~|", Path).GetHashCode(); }

            public override string ToString() { return string.Join("|~|", Path); }
        }

        public Dictionary<PathInfo, Dictionary<string, List<AggregatedDataItem>>> data = new Dictionary<PathInfo, Dictionary<string, List<AggregatedDataItem>>>();

        public List<string> series = new List<string>();

        public ChartSource(Output aggregationData) : this(aggregationData, null, true)
        {
        }

        /// <summary>From a matrix: rowDimension, its rows give the paths and its columns the series (else the other way round).</summary>
        public ChartSource(Output matrix, string outputName, bool rowDimension)
        {
            if (matrix == null || matrix.IntersectionData == null) return;
            foreach (IntersectionData cell in matrix.IntersectionData)
            {
                DataDimension pathDimension = rowDimension ? cell.Row : cell.Column;
                DataDimension seriesDimension = rowDimension ? cell.Column : cell.Row;
                if (pathDimension == null || seriesDimension == null) continue;
                string name = seriesDimension.Name;
                if (!series.Contains(name)) series.Add(name);
                PathInfo path = new PathInfo(GetPath(pathDimension));
                if (!data.ContainsKey(path)) data.Add(path, new Dictionary<string, List<AggregatedDataItem>>());
                if (!data[path].ContainsKey(name)) data[path].Add(name, new List<AggregatedDataItem>());
                data[path][name].Add(new AggregatedDataItem(cell, pathDimension.Name, cell.ComputedValue, null, true) { Path = path.Path });
            }
        }

        private static IEnumerable<string> GetPath(DataDimension dimension)
        {
            List<string> path = new List<string>();
            for (DataDimension d = dimension; d != null; d = d.Parent)
                path.Insert(0, d.Name);
            return path;
        }

        /// <summary>
        /// The items of the groups right below the given path (group values; none: the top groups), by series,
        /// for the given series names (none: every series).
        /// </summary>
        public Dictionary<string, List<AggregatedDataItem>> GetItems(string[] parentPath, string[] seriesNames)
        {
            string[] names = seriesNames.Length > 0 ? seriesNames : series.ToArray();
            Dictionary<string, List<AggregatedDataItem>> items = names.ToDictionary(n => n, n => new List<AggregatedDataItem>());
            foreach (KeyValuePair<PathInfo, Dictionary<string, List<AggregatedDataItem>>> group in data)
            {
                string[] path = group.Key.Path;
                if (path.Length != parentPath.Length + 1 || !path.Take(parentPath.Length).SequenceEqual(parentPath)) continue;
                foreach (string name in names)
                    if (group.Value.ContainsKey(name))
                        items[name].AddRange(group.Value[name]);
            }
            return items;
        }
    }
}
