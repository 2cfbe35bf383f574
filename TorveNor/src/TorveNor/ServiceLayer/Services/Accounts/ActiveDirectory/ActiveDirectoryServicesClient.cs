/*
 * Client-side proxy that forwards the directory search unchanged to IActiveDirectoryServices
 * through the base class's Call.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory
{
    public class ActiveDirectoryServicesClient : ServiceClient<IActiveDirectoryServices>
    {
        public string[] SearchListForActiveDirectory(AbstractUserContext userContext, ActiveDirectoryServerRegistation registration, string searchText, bool searchOnlyOrganizationalUnits) { return Call(s => s.SearchListForActiveDirectory(userContext, registration, searchText, searchOnlyOrganizationalUnits)); }
    }
}
