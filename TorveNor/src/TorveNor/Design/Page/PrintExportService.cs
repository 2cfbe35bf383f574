/*
 * Runs exports as background jobs: the Start methods choose a writer and pass it to Start, which
 * runs it on the thread pool inside a new folder under ExportDirectory and keeps the task in the
 * static jobs map under a job id. Callers poll IsJobCompleted with that id, and GetJobResult then
 * yields the folder id that GetExportedFileSize and SendExportedFileInEmail take. The HTML and
 * Excel writers share Tables, which flattens the layout tree into string tables. For matrices and
 * charts, Tables reads the cells through Source, Leaves and Heading.
 */
using TorveNor.ServiceLayer.Actions.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace TorveNor.Design.Page
{
    /// <summary>
    /// The print export service: each job writes its layout into a new folder of ExportDirectory (its id is the
    /// job's result) as report.html, report.pdf (through the loaded IPDFExportRenderer) or report.xlsx.
    /// A report view is written as its columns and all its rows, a matrix as its headings and cells, a chart as
    /// the cells it draws.
    /// </summary>
    [AutoRegisterService("PrintExportService", typeof(IPrintExportService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class PrintExportService : IPrintExportService
    {
        /// <summary>
        /// Shared instance for callers inside the process; all job state is static, so every
        /// instance sees the same jobs.
        /// </summary>
        public static readonly PrintExportService Instance = new PrintExportService();

        /// <summary>
        /// Read at each call, so changing it moves later job folders and also where size and mail
        /// look for a folder id.
        /// </summary>
        public static string ExportDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Report");

        /// <summary>
        /// Maps each job id to the task that writes the export; the task's result is the folder id.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Task<string>> jobs = new ConcurrentDictionary<string, Task<string>>();

        public string StartHtmlExportJob(AbstractUserContext userContext, ExportElement export)
        {
            return Start(folder => WriteHtml(userContext, export, Path.Combine(folder, "report.html")));
        }

        public string StartPDFExportJob(AbstractUserContext userContext, ExportElement export, PDFSettings settings)
        {
            // The first public type implementing the interface is used, looked up on each call;
            // with none loaded this throws before any job or folder exists.
            Type renderer = TypeUtilities.FindAllPublicTypes(typeof(IPDFExportRenderer)).FirstOrDefault();
            if (renderer == null)
                throw new InvalidOperationException("No PDF renderer (IPDFExportRenderer) is loaded");
            // A new renderer instance is made inside the job, on the worker thread, for every
            // export.
            return Start(folder => ((IPDFExportRenderer)Activator.CreateInstance(renderer)).Render(userContext, export, Path.Combine(folder, "report.pdf")));
        }

        public string StartExcelExportJob(AbstractUserContext userContext, ExportElement export)
        {
            return Start(folder => WriteExcel(userContext, export, Path.Combine(folder, "report.xlsx")));
        }

        /// <summary>
        /// Prints a page (no ReportContextId: the page's stored form tree, RegistrationId, exported with its RuntimeData),
        /// or a report view, as a matrix when its SelectedView is "[Matrix]", else in the view named (a grid by default).
        /// </summary>
        public string StartExportJob(AbstractUserContext userContext, PrintContext context)
        {
            ExportReportViewType view;
            // The bool result is ignored: "[Text]" parses to Text, while null, "[Matrix]" or an
            // unknown name leaves Grid, the zero value. Names match case-sensitively, and numeric
            // text such as "[1]" also parses, here to Text.
            Enum.TryParse((context.SelectedView ?? "").Trim('[', ']'), out view);
            // An empty ReportContextId prints the stored page; otherwise exactly "[Matrix]" picks
            // the matrix, and any other SelectedView picks a report view in the parsed output
            // type.
            ExportElement export = string.IsNullOrEmpty(context.ReportContextId) ? PageExport(context)
                : context.SelectedView == "[Matrix]"
                ? new ExportMatrixView { FolderId = context.FolderId, ReportContextId = context.ReportContextId }
                : new ExportReportView { FolderId = context.FolderId, ReportContextId = context.ReportContextId, OutputType = view };
            // PdfExport goes to the PDF renderer with null settings, XlsExport goes to the Excel
            // writer, and every other export type goes to HTML.
            if (context.ExportType == PrintContextType.PdfExport)
                return StartPDFExportJob(userContext, export, null);
            return context.ExportType == PrintContextType.XlsExport ? StartExcelExportJob(userContext, export) : StartHtmlExportJob(userContext, export);
        }

        /// <summary>The print layout of a stored page: its form tree (an IPrintExport once read) exported in the folder with the page's runtime data.</summary>
        private static ExportElement PageExport(PrintContext context)
        {
            ElementRegistration page = new ORM<ElementRegistration>().Fetch(context.RegistrationId);
            // A missing page and stored data that does not deserialize to an IPrintExport both end
            // in the ArgumentException below.
            IPrintExport tree = page == null ? null : ObjectGraphSerializer.Deserialize(page.GetData(false), ReferenceUpdatePolicy.NeverUpdate) as IPrintExport;
            if (tree == null)
                throw new ArgumentException("No printable page is stored under " + context.RegistrationId);
            // The folder id and runtime data go to the tree's Export, whose returned element is
            // the layout root.
            return tree.Export(new PrintExportContext { FolderId = context.FolderId, RuntimeData = context.RuntimeData });
        }

        /// <summary>Whether the job has ended; a job that failed throws its error here.</summary>
        public bool IsJobCompleted(AbstractUserContext userContext, string jobId)
        {
            // An unknown job id throws KeyNotFoundException from the indexer.
            Task<string> job = jobs[jobId];
            // A failed job rethrows the first inner exception of the task's AggregateException, so
            // the caller sees the writer's own error type.
            if (job.IsFaulted)
                throw job.Exception.InnerException;
            return job.IsCompleted;
        }

        public string GetJobResult(AbstractUserContext userContext, string jobId)
        {
            // Task.Result blocks until the job ends and throws AggregateException if it failed; an
            // unknown id throws KeyNotFoundException.
            return jobs[jobId].Result;
        }

        public long GetExportedFileSize(AbstractUserContext userContext, string folderId)
        {
            // Sums only the files directly in the folder; a missing folder throws
            // DirectoryNotFoundException.
            return new DirectoryInfo(Path.Combine(ExportDirectory, folderId)).GetFiles().Sum(f => f.Length);
        }

        /// <summary>Mails the exported files (as attachments) through the SMTP server of the configuration's mailSettings.</summary>
        public void SendExportedFileInEmail(AbstractUserContext userContext, string folderId, SimpleEmail mail)
        {
            using (var message = new System.Net.Mail.MailMessage())
            {
                // Recipients may be separated by commas or semicolons; empty pieces are dropped
                // and each one is trimmed.
                foreach (var to in (mail.To ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                    message.To.Add(to.Trim());
                message.Subject = mail.Subject;
                // HTML wins when both bodies are set, and IsBodyHtml follows the same test.
                message.Body = string.IsNullOrEmpty(mail.HtmlBody) ? mail.TextBody : mail.HtmlBody;
                message.IsBodyHtml = !string.IsNullOrEmpty(mail.HtmlBody);
                // Every file at the folder's top level is attached, and disposing the message
                // releases them.
                foreach (var file in new DirectoryInfo(Path.Combine(ExportDirectory, folderId)).GetFiles())
                    message.Attachments.Add(new System.Net.Mail.Attachment(file.FullName));
                using (var smtp = new System.Net.Mail.SmtpClient())
                {
                    // Mono: in a control instance restarted in this process, System.Web's configuration system has replaced the
                    // domain's by its first HTTP service call, and it reads no RenroNix.exe.config: the mailSettings are read there.
                    var settings = string.IsNullOrEmpty(smtp.Host) ? (System.Net.Configuration.SmtpSection)System.Configuration.ConfigurationManager
                        .OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).GetSection("system.net/mailSettings/smtp") : null;
                    // This is reached only when the default client had no host and the section
                    // exists; the configured host and port fill in, and the sender fills in only
                    // if the message has none.
                    if (settings != null)
                    {
                        smtp.Host = settings.Network.Host;
                        smtp.Port = settings.Network.Port;
                        if (message.From == null && !string.IsNullOrEmpty(settings.From)) message.From = new System.Net.Mail.MailAddress(settings.From);
                    }
                    smtp.Send(message);
                }
            }
        }

        /// <summary>
        /// The job id is returned at once, while the folder id only comes out later as the task's
        /// result.
        /// </summary>
        private static string Start(Action<string> write)
        {
            string jobId = Guid.NewGuid().ToString(), folderId = Guid.NewGuid().ToString();
            jobs[jobId] = Task.Run(() =>
            {
                // The folder is created on the worker thread before the writer runs, and the
                // writer receives its full path; if writing throws, the task faults and
                // IsJobCompleted rethrows the error.
                write(Directory.CreateDirectory(Path.Combine(ExportDirectory, folderId)).FullName);
                return folderId;
            });
            return jobId;
        }

        /// <summary>The tables an element shows, each a list of rows of cells: the first row of a report or matrix is its heading.</summary>
        private static IEnumerable<string[][]> Tables(AbstractUserContext userContext, ExportElement element)
        {
            // Both stack kinds flatten the same way: their children's tables follow one another in
            // child order.
            ExportElement[] children = element is ExportLayoutStackVertical ? ((ExportLayoutStackVertical)element).Children
                : element is ExportLayoutStackHorizontal ? ((ExportLayoutStackHorizontal)element).Children : null;
            // A stack with null Children falls through and, like any element not handled here,
            // yields no tables.
            if (children != null)
                return children.SelectMany(c => Tables(userContext, c));
            // A text element becomes a one-row, one-cell table, which the HTML writer marks as
            // data, not heading.
            if (element is ExportText)
                return new[] { new[] { new[] { ((ExportText)element).Text } } };
            ExportReportView view = element as ExportReportView;
            if (view != null)
            {
                // The heading row takes each column's Title, or its FieldName when Title is null.
                ReportViewResult result = ReportViewService.GetForExport(userContext, view.ReportContextId, view.ReportId, view.FolderId).ReportViewResult;
                // Each data row formats OutputValue with the invariant culture, so 1.5 becomes
                // "1.5" on any server and null becomes an empty string.
                return new[] { new[] { result.Columns.Select(c => c.Title ?? c.FieldName).ToArray() }
                    .Concat(result.Rows.Select(r => r.Data.Select(d => Convert.ToString(d.OutputValue, CultureInfo.InvariantCulture)).ToArray())).ToArray() };
            }
            Output output = Source(userContext, element);
            if (output == null)
                return new string[0][][];
            // Only leaf column dimensions become columns; parent names appear inside the headings
            // instead.
            DataDimension[] columns = Leaves(output.Columns).ToArray();
            // The top-left cell is empty, and each leaf row starts with its heading. For each
            // column the row then takes the ComputedValue of the intersection with that row and
            // column, or an empty string when there is none. With columns Sales over North and
            // South, the heading row reads "", "Sales / North", "Sales / South".
            return new[] { new[] { new[] { "" }.Concat(columns.Select(Heading)).ToArray() }.Concat(Leaves(output.Rows).Select(row => new[] { Heading(row) }
                .Concat(columns.Select(column => Convert.ToString(output.IntersectionData.FirstOrDefault(i => i.Row == row && i.Column == column)?.ComputedValue, CultureInfo.InvariantCulture)))
                .ToArray())).ToArray() };
        }

        /// <summary>The cells a matrix shows, or a chart draws (its report's group sub-totals, or its matrix).</summary>
        public static Output Source(AbstractUserContext userContext, ExportElement element)
        {
            ExportMatrixView matrix = element as ExportMatrixView;
            if (matrix != null)
                return ReportViewService.GetForExport(userContext, matrix.ReportContextId, matrix.ReportId, matrix.FolderId).MatrixOutput;
            ExportChart chart = element as ExportChart;
            // Any other element has no cells, and Tables turns that into no table.
            if (chart == null)
                return null;
            ReportViewContext context = ReportViewService.GetForExport(userContext, chart.ReportContextId, chart.ReportId, chart.FolderId);
            // A chart draws the matrix only when its Chart settings exist and have
            // UseMatrixAsSource set; otherwise, including when Chart is null, it draws the
            // report's aggregation data.
            return chart.Chart != null && chart.Chart.UseMatrixAsSource ? context.MatrixOutput : context.ReportAggregationData;
        }

        private static IEnumerable<DataDimension> Leaves(IEnumerable<DataDimension> dimensions)
        {
            // Walks depth first in order; a dimension counts as a leaf only when Children is null,
            // so an empty Children array drops it.
            return (dimensions ?? new DataDimension[0]).SelectMany(d => d.Children == null ? new[] { d } : Leaves(d.Children));
        }

        private static string Heading(DataDimension dimension)
        {
            // Joins names from the root down with " / ", so North under Sales gives "Sales /
            // North".
            return dimension.Parent == null ? dimension.Name : Heading(dimension.Parent) + " / " + dimension.Name;
        }

        private static void WriteHtml(AbstractUserContext userContext, ExportElement export, string path)
        {
            StringBuilder html = new StringBuilder("<html><body>");
            // Each table becomes a bordered HTML table followed by a line break, with every cell
            // HTML-encoded. Row 0 uses th cells only when the table has more than one row, so a
            // lone text cell stays a td.
            foreach (string[][] table in Tables(userContext, export))
                html.Append("<table border=\"1\">").Append(string.Concat(table.Select((row, i) => "<tr>"
                    + string.Concat(row.Select(cell => (i == 0 && table.Length > 1 ? "<th>" : "<td>") + WebUtility.HtmlEncode(cell) + (i == 0 && table.Length > 1 ? "</th>" : "</td>"))) + "</tr>"))).Append("</table><br/>");
            File.WriteAllText(path, html.Append("</body></html>").ToString());
        }

        /// <summary>One worksheet with the tables one under the other (an empty row between), cells as inline text.</summary>
        private static void WriteExcel(AbstractUserContext userContext, ExportElement export, string path)
        {
            // Every table is followed by an empty row, the last one too: a table of two rows and a
            // table of one row give rows 1 and 2, an empty row 3, row 4 and an empty row 5.
            string[][] rows = Tables(userContext, export).SelectMany(t => t.Concat(new[] { new string[0] })).ToArray();
            // Rows are numbered from 1 and cells carry no reference, so each cell takes the next
            // column; HtmlEncode escapes the XML special characters in the text.
            string sheet = string.Concat(rows.Select((row, r) => "<row r=\"" + (r + 1) + "\">" + string.Concat(row.Select(cell =>
                "<c t=\"inlineStr\"><is><t>" + WebUtility.HtmlEncode(cell) + "</t></is></c>")) + "</row>"));
            const string ns = "http://schemas.openxmlformats.org/", rel = ns + "officeDocument/2006/relationships";
            // Writes the five parts a minimal workbook needs: content types, the package
            // relationship to the workbook, the workbook with one sheet named Report as r1, that
            // relationship, and the sheet. Each entry's writer is closed before the next entry is
            // created, because Create mode allows only one open entry.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (string[] part in new[]
                {
                    new[] { "[Content_Types].xml", "<Types xmlns=\"" + ns + "package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                        + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>" },
                    new[] { "_rels/.rels", "<Relationships xmlns=\"" + ns + "package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>" },
                    new[] { "xl/workbook.xml", "<workbook xmlns=\"" + ns + "spreadsheetml/2006/main\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"Report\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>" },
                    new[] { "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + ns + "package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>" },
                    new[] { "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + ns + "spreadsheetml/2006/main\"><sheetData>" + sheet + "</sheetData></worksheet>" }
                })
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(part[0]).Open()))
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + part[1]);
        }
    }
}
