/*
 * Client proxy for IExcelService: both conversions pass their arguments through the ServiceClient
 * base's Call and return the service's result unchanged.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Excel
{
    public class ExcelServiceClient : ServiceClient<IExcelService>
    {
        public byte[] CSVToExcel(AbstractUserContext userContext, string csv, ExcelFileType type) { return Call(s => s.CSVToExcel(userContext, csv, type)); }
        public string ExcelToCsv(AbstractUserContext userContext, byte[] contents, ExcelFileType type) { return Call(s => s.ExcelToCsv(userContext, contents, type)); }
    }
}
