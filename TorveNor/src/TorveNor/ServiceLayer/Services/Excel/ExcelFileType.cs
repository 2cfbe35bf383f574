namespace TorveNor.ServiceLayer.Services.Excel
{
    /// <summary>Spreadsheet file types (callers spell them three ways).</summary>
    public enum ExcelFileType
    {
        CSV,
        Excel_XLS,
        Excel_XLSX,
        Csv = CSV,
        Xls = Excel_XLS,
        Xlsx = Excel_XLSX,
        OLDORXLSX = Excel_XLS,
        XLSX = Excel_XLSX
    }
}
