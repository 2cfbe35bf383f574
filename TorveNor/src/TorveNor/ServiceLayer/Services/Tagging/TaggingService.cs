using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Tagging
{
    /// <summary>The tags of entities, kept through the ORM (table entity_tag).</summary>
    [AutoRegisterService("TaggingService", typeof(ITaggingService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class TaggingService : ITaggingService
    {
        public static readonly TaggingService Instance = new TaggingService();

        [RegisterUser]
        public string[] GetTags(AbstractUserContext userContext, string entityId, string entityTypeName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<EntityTag>().Fetch(new WhereCondition[] {
                new FieldWhereCondition("entity_id", QueryMatchType.Equals, entityId),
                new FieldWhereCondition("entity_type_name", QueryMatchType.Equals, entityTypeName) }, false, true)
                .Select(t => t.Tag).OrderBy(t => t).ToArray();
        }
    }
}
