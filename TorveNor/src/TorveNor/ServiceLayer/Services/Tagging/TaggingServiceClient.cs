using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.Tagging
{
	/// <summary>Client of the tagging service (its endpoint comes from the client's configuration).</summary>
	public class TaggingServiceClient : ClientBase<ITaggingService>, ITaggingService
	{
		public TagForTree[] GetCategoriesAndTagsForTree(string entityTypeName) => Channel.GetCategoriesAndTagsForTree(entityTypeName);
	}
}
