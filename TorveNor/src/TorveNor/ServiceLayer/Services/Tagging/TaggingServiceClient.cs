using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Tagging
{
    public class TaggingServiceClient : ServiceClient<ITaggingService>
    {
        public string[] GetTags(AbstractUserContext userContext, string entityId, string entityTypeName) { return Call(s => s.GetTags(userContext, entityId, entityTypeName)); }
    }
}
