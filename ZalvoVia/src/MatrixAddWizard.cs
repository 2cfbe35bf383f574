/*
 * Copies optional arrays of report field infos and data dimensions into lists that callers can
 * extend after construction.
 */
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service.Comunication;
using System.Collections.Generic;
using System.Linq;

public class MatrixAddWizard
{
    public List<ReportFieldInfo> ReportFieldInfos = new List<ReportFieldInfo>();
    public List<DataDimension> DataDimensions = new List<DataDimension>();

    public MatrixAddWizard(ReportFieldInfo[] reportFieldInfos, DataDimension[] dataDimensions)
    {
        // A null array keeps the empty list from the field initializer, so neither list is null
        // right after construction.
        if (reportFieldInfos != null)
        {
            ReportFieldInfos = reportFieldInfos.ToList<ReportFieldInfo>();
        }
        if (dataDimensions != null)
        {
            DataDimensions = dataDimensions.ToList<DataDimension>();
        }
    }
}
