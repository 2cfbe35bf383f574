using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Tagging
{
    [ServiceContract]
    public interface ITaggingService
    {
        [OperationContract] string[] GetTags(AbstractUserContext userContext, string entityId, string entityTypeName);
    }
}
