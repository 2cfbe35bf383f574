using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>The named sessions, which the service information service hands out.</summary>
    public class NamedSessionServiceClient : ServiceClient<IServiceInformationService>
    {
        protected override string ServiceName => "ServiceInformationService";

        public NamedSession[] GetAllNamedSession(AbstractUserContext userContext) { return Call(s => s.GetAllNamedSession(userContext)); }
    }
}
