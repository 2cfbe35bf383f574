using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Document
{
    /// <summary>The documents (<see cref="Document"/>) of the folders, through the ORM.</summary>
    [AutoRegisterService("DocumentService", typeof(IDocumentService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class DocumentService : IDocumentService
    {
        public Document[] GetDocumentsByFolderId(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<Document>().Fetch(new WhereCondition[] { new FieldWhereCondition("folder_id", QueryMatchType.Equals, folderId) }, false, true).OrderBy(d => d.DocumentName).ToArray();
        }
    }
}
