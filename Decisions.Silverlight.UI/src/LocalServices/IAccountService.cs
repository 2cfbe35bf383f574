using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;

namespace Decisions.Silverlight.UI.LocalServices
{
    /// <summary>
    /// Account of the current user and the folder view checks made on the client.
    /// </summary>
    public interface IAccountService
    {
        // property for account
        Account Account { get; }

        //functions for local account
        bool CanViewFolder(string folderId);
    }
}
