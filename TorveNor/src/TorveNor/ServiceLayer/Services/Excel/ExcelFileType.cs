namespace TorveNor.ServiceLayer.Services.Excel
{
    /// <summary>Spreadsheet file types (callers spell them two ways).</summary>
    public enum ExcelFileType
    {
        CSV,
        Excel_XLS,
        Excel_XLSX,
        Csv = CSV,
        Xls = Excel_XLS,
        Xlsx = Excel_XLSX
    }
}
