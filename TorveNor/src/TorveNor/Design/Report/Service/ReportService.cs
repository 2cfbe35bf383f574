using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Report.Service
{
    /// <summary>The report designer's service: the fields a report view's data source offers as columns.</summary>
    [AutoRegisterService("ReportService", typeof(IReportService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ReportService : IReportService
    {
        public static readonly ReportService Instance = new ReportService();

        public ReportFieldInfo[] GetColumnsForReport(AbstractUserContext userContext, string reportContextId)
        {
            return ReportViewService.Instance.GetFields(userContext, reportContextId);
        }

        /// <summary>The stored report's filters as query parameters ("name=value", URL-encoded) an API call of the report may give.</summary>
        public string[] GetReportExampleQueryParameters(AbstractUserContext userContext, string reportId)
        {
            TorveNor.ServiceLayer.Services.Accounts.AccountService.Instance.CheckUserContext(userContext);
            StoredReport report = new TorveNor.Data.ORMapper.ORM<StoredReport>().Fetch(reportId);
            if (report == null) throw new ArgumentException(string.Format("no report is stored as '{0}'", reportId));
            return ((report.Definition.Configuration ?? new ReportViewConfiguration()).FilterValues ?? new TorveNor.ServiceLayer.Services.ContextData.DataPair[0])
                .Select(f => Uri.EscapeDataString(f.Name) + "=" + Uri.EscapeDataString(Convert.ToString(f.OutputValue, System.Globalization.CultureInfo.InvariantCulture) ?? "")).ToArray();
        }

        /// <summary>The merge fields of the view's data: its fields at the root, else the readable members of the field the path names (dotted).</summary>
        public DataDescription[] GetDataDescriptions(AbstractUserContext userContext, string reportContextId, string path)
        {
            ReportFieldInfo[] fields = ReportViewService.Instance.GetFields(userContext, reportContextId);
            if (string.IsNullOrEmpty(path))
                return fields.Select((f, i) => new DataDescription(f.DecisionsType, f.FieldName) { DisplayName = f.DisplayName, SortIndex = i }).ToArray();
            string[] names = path.Split('.');
            Type type = fields.First(f => f.FieldName == names[0]).DecisionsType.ToNativeType();
            foreach (string name in names.Skip(1))
                type = type.GetProperty(name).PropertyType;
            return type.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select((p, i) => new DataDescription(p.PropertyType, p.Name) { DisplayName = p.Name, SortIndex = i }).ToArray();
        }
    }
}
