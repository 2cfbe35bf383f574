using System.ServiceModel;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Logging
{
    /// <summary>The log of the instance the service runs in, for the portal's log viewer.</summary>
    [ServiceContract]
    public interface ILoggingService
    {
        [OperationContract] ReportViewResult GetLogOutput(AbstractUserContext userContext);
    }
}
