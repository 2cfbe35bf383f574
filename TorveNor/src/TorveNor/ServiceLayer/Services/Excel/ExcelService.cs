/*
 * Converts between comma-separated text and a one-sheet workbook with NPOI, using the .xls (HSSF)
 * or .xlsx (XSSF) model that the ExcelFileType selects. Text to workbook writes each line as a row
 * and each comma-separated piece as a text cell. Workbook to text reads the first sheet back the
 * same way. Commas are plain separators with no quoting, so a value containing a comma comes back
 * as two cells.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Excel
{
    /// <summary>
    /// The first sheet of a workbook (NPOI: .xls or .xlsx) as comma-separated lines, and back: one row per line, one cell per
    /// comma, as the portal's CSV grid writes them.
    /// </summary>
    [AutoRegisterService("ExcelService", typeof(IExcelService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ExcelService : IExcelService
    {
        [RegisterUser]
        public byte[] CSVToExcel(AbstractUserContext userContext, string csv, ExcelFileType type)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Any type other than Excel_XLS produces an .xlsx workbook.
            IWorkbook workbook = type == ExcelFileType.Excel_XLS ? new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet();
            // Null text gives one row with a single empty cell. Both CRLF and LF end a line, so
            // "a,b\n" gives a row a,b and then a last row holding one empty cell.
            string[] lines = (csv ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int r = 0; r < lines.Length; r++)
            {
                // Every value is set as a string, so numbers in the text stay text cells in the
                // workbook.
                IRow row = sheet.CreateRow(r);
                string[] cells = lines[r].Split(',');
                for (int c = 0; c < cells.Length; c++)
                    row.CreateCell(c).SetCellValue(cells[c]);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                workbook.Write(stream);
                return stream.ToArray();
            }
        }

        [RegisterUser]
        public string ExcelToCsv(AbstractUserContext userContext, byte[] contents, ExcelFileType type)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The bytes must be in the format the type names; NPOI's constructor throws when given
            // an .xlsx file read as Excel_XLS, or the other way round.
            IWorkbook workbook = type == ExcelFileType.Excel_XLS ? new HSSFWorkbook(new MemoryStream(contents)) : new XSSFWorkbook(new MemoryStream(contents));
            ISheet sheet = workbook.GetSheetAt(0);
            DataFormatter formatter = new DataFormatter();
            // Rows run from 0 to LastRowNum, so a missing row keeps its place as an empty line.
            // LastCellNum is one past the last cell and -1 for a row without cells, hence the
            // Math.Max. DataFormatter gives each cell's displayed text, and a missing cell comes
            // out empty. Lines are joined with Environment.NewLine.
            return string.Join(Environment.NewLine, Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r))
                .Select(row => row == null ? string.Empty : string.Join(",", Enumerable.Range(0, Math.Max((int)row.LastCellNum, 0)).Select(c => formatter.FormatCellValue(row.GetCell(c))))));
        }
    }
}
