/*
 * Holds the orders entity and report used by the report tests, and one long test that walks a
 * report view through the report view service's client. StoreOrdersReport writes six orders tagged
 * with a caller-given batch and a report whose stored filter keeps only that batch, so runs
 * sharing the table never see each other's rows; PrintExportTests reuse it. The test builds a view
 * with its own grouping, sort, text filter and page, and every later call (matrix, drill,
 * calendar, snapshot, save) refers to that view by its ContextId, so they must follow the build.
 */
using System;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Report
{
    /// <summary>
    /// The ORM entity behind the orders report; Batch separates the rows of one StoreOrdersReport
    /// call from all others.
    /// </summary>
    [ORMEntity]
    public class ReportTestOrder : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string OrderId { get; set; }
        [ORMField]
        public string Batch { get; set; }
        [ORMField]
        public string Region { get; set; }
        [ORMField]
        public string Item { get; set; }
        [ORMField]
        public int Quantity { get; set; }
        [ORMField]
        public DateTime Ordered { get; set; }
    }

    /// <summary>Through the report view service's client, as the server hosts it. Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class ReportViewServiceTests
    {
        internal static StoredReport StoreOrdersReport(string batch)
        {
            ORM<ReportTestOrder> orders = new ORM<ReportTestOrder>();
            // Six orders whose quantities sum to 27; each tuple is region, item and quantity.
            foreach (var o in new[] { ("East", "Bolts", 5), ("West", "Nuts", 7), ("East", "Nuts", 3), ("West", "Bolts", 2), ("East", "Pins", 9), ("North", "Bolts", 1) })
                orders.Store(new ReportTestOrder { Batch = batch, Region = o.Item1, Item = o.Item2, Quantity = o.Item3, Ordered = new DateTime(2026, 3, o.Item3 % 2 + 1, 9, 0, 0) });
            // Columns r, i and q show region, item and quantity, with quantity sorted descending
            // by default; two rows per page, a sum of quantity as subtotal, and a matrix of
            // regions by items summing quantity.
            StoredReport report = new StoredReport { ReportName = "Orders", FolderId = "Reports", Definition = new ReportDefinition
            {
                EntityTypeName = typeof(ReportTestOrder).FullName,
                Configuration = new ReportViewConfiguration
                {
                    Columns = new[] { new ReportColumnInfo { ID = "r", FieldName = "Region" }, new ReportColumnInfo { ID = "i", FieldName = "Item" },
                        new ReportColumnInfo { ID = "q", FieldName = "Quantity", SortingOrder = SortOrder.Descending } },
                    FilterValues = new[] { new DataPair("Batch", batch) },
                    RowsPerPage = 2
                },
                SubTotals = new[] { new SubCalcFieldDefinition { OutputName = "Total quantity", FieldName = "Quantity", TypeOfCalc = CalculationType.Sum } },
                MatrixRowFields = new[] { "Region" },
                MatrixColumnFields = new[] { "Item" },
                MatrixValue = new SubCalcFieldDefinition { FieldName = "Quantity", TypeOfCalc = CalculationType.Sum },
                CalendarDateField = "Ordered"
            } };
            new ORM<StoredReport>().Store(report);
            return report;
        }

        [Fact]
        public void BuildsRowsOfStoredEntitiesWithFilterSortGroupAndPage()
        {
            string batch = Guid.NewGuid().ToString();
            StoredReport report = StoreOrdersReport(batch);
            ReportViewServiceClient service = new ReportViewServiceClient();
            AbstractUserContext user = new SystemUserContext();
            // Asks for page 1 with grouping by column r, sorting by q and the text filter "ts";
            // the rows asserted below are the second pair, so pages count from zero.
            ReportViewContext view = service.BuildReportViewInfo(user, report.ReportId, null, null, null,
                new ReportViewConfiguration { Groups = new[] { "r" }, Sorts = new[] { "q" }, TextFilter = "ts" }, 1, ReportTextOutputType.Grid);

            // "ts" leaves Bolts and Nuts; grouped by region, each region by quantity descending: East 5, 3 | North 1, West 7 | West 2.
            Assert.Equal(5, view.ReportViewResult.RowCount);
            // Five rows at two per page give three pages, the last holding a single row.
            Assert.Equal(3, view.PageCount);
            Assert.Equal(new object[] { "North", 1, "West", 7 }, view.ReportViewResult.Rows.SelectMany(r => new[] { r.Data[0].OutputValue, r.Data[2].OutputValue }));
            // Aggregations cover all five filtered rows, not only the page: Total is 5 + 3 + 1 + 7
            // + 2 = 18 and East is 5 + 3 = 8.
            IntersectionData total = view.ReportAggregationData.IntersectionData.Single(c => c.Row.Name == "Total");
            Assert.Equal(18m, total.ComputedValue);
            IntersectionData east = view.ReportAggregationData.IntersectionData.Single(c => c.Row.Name == "East");
            Assert.Equal(8m, east.ComputedValue);

            Output matrix = service.ComputeReportViewInfoMatrix(user, view.ContextId);
            // The West row under the Nuts column holds the single order of 7, so drilling into it
            // yields one row.
            IntersectionData westNuts = matrix.IntersectionData.Single(c => c.Row.Name == "West" && c.Column.Name == "Nuts");
            ReportViewContext drill = service.LoadReportIntersectionData(user, view.ContextId, 0, ReportTextOutputType.Html, westNuts, true);
            Assert.Equal(1, drill.ReportViewResult.RowCount);
            // The hidden West row is kept in the view's context, so the recomputed matrix leaves
            // it out.
            service.HideMatrixDimensionByName(user, view.ContextId, westNuts.Row.DimensionId, "West", true);
            Assert.DoesNotContain(service.ComputeReportViewInfoMatrix(user, view.ContextId).IntersectionData, c => c.Row.Name == "West");

            // Odd quantities (East 5, East 3, North 1, West 7 in the view's order) on March 2nd; at most 2 a day.
            Assert.Equal(new[] { "East", "East" }, service.GetCalendarForCalendarSummary(user, view.ContextId, new DateTime(2026, 3, 2), new DateTime(2026, 3, 2), 2).Select(i => i.Title));
            // The summary above stops at two items for the day, while the drill of the same day
            // returns all four rows.
            Assert.Equal(4, service.DrillCalendar(user, view.ContextId, new DateTime(2026, 3, 2), new DateTime(2026, 3, 2), ReportTextOutputType.Html).ReportViewResult.RowCount);

            service.AddReportToFavorites(user, report.ReportId);
            // A fresh build of the same report, without the test's configuration, now reports it
            // as a favorite.
            Assert.True(service.BuildReportViewInfo(user, report.ReportId, null, null, null, null, 0, ReportTextOutputType.Grid).IsFavorite);

            // A snapshot keeps the view's rows as they were.
            service.SaveReportViewSnapshot(user, view.ContextId, "March");
            Assert.True(service.ReportViewSnapshotExists(user, view.ContextId, "March"));
            // Added after the snapshot; a plain build has no text filter, so it counts all six
            // original orders plus this one, 7, while the snapshot still returns its five.
            new ORM<ReportTestOrder>().Store(new ReportTestOrder { Batch = batch, Region = "East", Item = "Bolts", Quantity = 4 });
            Assert.Equal(7, service.BuildReportViewInfo(user, report.ReportId, null, null, null, null, 0, ReportTextOutputType.Grid).ReportViewResult.RowCount);
            ReportViewContext snapshot = service.BuildReportViewInfo(user, report.ReportId, null, null, "March", null, 0, ReportTextOutputType.Grid);
            Assert.True(snapshot.IsSnapshot);
            Assert.Equal(5, snapshot.ReportViewResult.RowCount);

            // SaveReport writes the given configuration into the stored report's definition, as
            // the fetch from the ORM confirms.
            service.SaveReport(user, view.ContextId, new ReportViewConfiguration { RowsPerPage = 10 });
            Assert.Equal(10, new ORM<StoredReport>().Fetch(report.ReportId).Definition.Configuration.RowsPerPage);
        }
    }
}
