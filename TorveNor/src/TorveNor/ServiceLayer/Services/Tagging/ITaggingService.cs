using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.Tagging
{
	/// <summary>The tags that can be put on entities of a type, grouped in their categories.</summary>
	[ServiceContract]
	public interface ITaggingService
	{
		[OperationContract] TagForTree[] GetCategoriesAndTagsForTree(string entityTypeName);
	}
}
