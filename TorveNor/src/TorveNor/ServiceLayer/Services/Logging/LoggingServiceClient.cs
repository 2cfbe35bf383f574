/*
 * Client proxy for the logging service; GetLogOutput passes the call to the base ServiceClient's
 * Call.
 */
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Logging
{
    public class LoggingServiceClient : ServiceClient<ILoggingService>
    {
        public ReportViewResult GetLogOutput(AbstractUserContext userContext) { return Call(s => s.GetLogOutput(userContext)); }
    }
}
