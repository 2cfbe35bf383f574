/*
 * Drives print and export jobs through PrintExportServiceClient and checks the files they leave on
 * disk. Each test stores the shared orders report with a fresh batch, starts a job describing what
 * to render, and waits for it with Wait, whose result names a folder under
 * PrintExportService.ExportDirectory holding report.pdf or report.html. The PDF checks read the
 * file back with PdfSharpCore, either just its header and size or, through PdfText, the strings
 * its pages draw; the HTML check reads the markup directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PDFCreator;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using Xunit;

namespace Tests.Report
{
    /// <summary>Print export jobs through the service's client. Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class PrintExportTests
    {
        /// <summary>
        /// One system user context shared by every call, including the polling in Wait.
        /// </summary>
        static readonly AbstractUserContext user = new SystemUserContext();

        /// <summary>
        /// Polls every 100 milliseconds until the service reports the job complete, then returns
        /// the job's result, which the tests treat as the export folder's name.
        /// </summary>
        static string Wait(PrintExportServiceClient client, string jobId)
        {
            while (!client.IsJobCompleted(user, jobId))
                Thread.Sleep(100);
            return client.GetJobResult(user, jobId);
        }

        [Fact]
        public void PdfOfAReportViewItsMatrixAndChartIsRenderedBy012()
        {
            // The server finds the PDF module's renderer among the loaded types.
            Assert.Contains(typeof(PDFExportRenderer), TypeUtilities.FindAllPublicTypes(typeof(IPDFExportRenderer)));
            StoredReport report = ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            PrintExportServiceClient client = new PrintExportServiceClient();
            // One vertical stack holding a title, the report view, its matrix and a chart keyed on
            // the Quantity column, so a single job renders all four kinds of element.
            ExportElement export = new ExportLayoutStackVertical { Children = new ExportElement[] { new ExportText { Text = "Orders" },
                new ExportReportView { ReportId = report.ReportId, FolderId = report.FolderId }, new ExportMatrixView { ReportId = report.ReportId, FolderId = report.FolderId },
                new ExportChart { ReportId = report.ReportId, FolderId = report.FolderId, ChartKey = "Quantity" } } };

            string folderId = Wait(client, client.StartPDFExportJob(user, export, new PDFSettings()));

            string path = Path.Combine(PrintExportService.ExportDirectory, folderId, "report.pdf");
            // A PDF file begins with the ASCII signature "%PDF-", which shows the renderer wrote a
            // PDF rather than some other text.
            Assert.StartsWith("%PDF-", Encoding.ASCII.GetString(File.ReadAllBytes(path)));
            // The size the service reports must equal the file's length on disk.
            Assert.Equal(new FileInfo(path).Length, client.GetExportedFileSize(user, folderId));
        }

        /// <summary>The text a PDF's pages draw, its strings joined by spaces.</summary>
        static string PdfText(string path)
        {
            // Declared null first so the lambda can call itself recursively.
            Func<CObject, IEnumerable<string>> strings = null;
            // Strings yield their value, operators recurse into their operands and sequences into
            // each item by index; numbers, names and other objects yield nothing.
            strings = o => o is CString ? new[] { ((CString)o).Value } : o is COperator ? strings(((COperator)o).Operands)
                : o is CSequence ? Enumerable.Range(0, ((CSequence)o).Count).SelectMany(i => strings(((CSequence)o)[i])) : new string[0]; // its generic enumerator is not written
            // Every page's content stream is parsed and its strings are joined in drawing order,
            // so cells drawn one after another read as one spaced line.
            return string.Join(" ", PdfReader.Open(path, PdfDocumentOpenMode.Import).Pages.Cast<PdfPage>().SelectMany(p => strings(ContentReader.ReadContent(p))));
        }

        [Fact]
        public void PdfOfAMatrixShowsEveryRowsValues()
        {
            AppDomain.CurrentDomain.Load(typeof(PDFExportRenderer).Assembly.GetName()); // the PDF module loaded, as the server loads its modules
            StoredReport report = ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            PrintExportServiceClient client = new PrintExportServiceClient();
            string folderId = Wait(client, client.StartPDFExportJob(user, new ExportMatrixView { ReportId = report.ReportId, FolderId = report.FolderId }, new PDFSettings()));

            string text = PdfText(Path.Combine(PrintExportService.ExportDirectory, folderId, "report.pdf"));
            // The stored orders give East the sums 5, 3 and 9, West 2 and 7, and North only 1,
            // each following its region name in the order the matrix draws its item columns.
            Assert.Contains("East 5 3 9", text);
            Assert.Contains("West 2 7", text);
            Assert.Contains("North 1", text);
        }

        [Fact]
        public void PortalPrintOfAReportViewsMatrixAsHtml()
        {
            StoredReport report = ReportViewServiceTests.StoreOrdersReport(Guid.NewGuid().ToString());
            // Building the view with Html output creates a server-side context whose id the print
            // job then reads instead of the report itself.
            string contextId = new ReportViewServiceClient().BuildReportViewInfo(user, report.ReportId, null, null, null, null, 0, TorveNor.Design.Report.Service.Comunication.ReportTextOutputType.Html).ContextId;
            PrintExportServiceClient client = new PrintExportServiceClient();

            // SelectedView "[Matrix]" picks that context's matrix for the HTML export.
            string folderId = Wait(client, client.StartExportJob(user, new PrintContext { ReportContextId = contextId, SelectedView = "[Matrix]", ExportType = PrintContextType.HtmlExport }));

            string html = File.ReadAllText(Path.Combine(PrintExportService.ExportDirectory, folderId, "report.html"));
            // The East row as one table row: the region cell, then one cell per item sum.
            Assert.Contains("<tr><td>East</td><td>5</td><td>3</td><td>9</td></tr>", html);
        }
    }
}
