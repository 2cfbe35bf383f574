using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    /// <summary>Searches of a directory server: the operation the portal's directory picker calls.</summary>
    [ServiceContract]
    public interface IActiveDirectoryServices
    {
        [OperationContract] string[] SearchListForActiveDirectory(AbstractUserContext userContext, ActiveDirectoryServerRegistation registration, string searchText, bool searchOnlyOrganizationalUnits);
    }
}
