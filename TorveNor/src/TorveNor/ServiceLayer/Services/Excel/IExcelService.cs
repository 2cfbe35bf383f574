/*
 * The WCF contract that ExcelService implements; ExcelFileType chooses .xls or .xlsx, and both
 * operations take the caller's AbstractUserContext first.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Excel
{
    /// <summary>Turns comma-separated text into spreadsheets and back.</summary>
    [ServiceContract]
    public interface IExcelService
    {
        [OperationContract] byte[] CSVToExcel(AbstractUserContext userContext, string csv, ExcelFileType type);
        [OperationContract] string ExcelToCsv(AbstractUserContext userContext, byte[] contents, ExcelFileType type);
    }
}
