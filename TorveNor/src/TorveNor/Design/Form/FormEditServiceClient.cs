using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
	/// <summary>Client of the form edit service (its endpoint comes from the client's configuration).</summary>
	public class FormEditServiceClient : ClientBase<IFormEditService>, IFormEditService
	{
		public string GetEditObjectContext(AbstractUserContext userContext, DataPair input) => Channel.GetEditObjectContext(userContext, input);
		public DataPair GetEditedObject(AbstractUserContext userContext, string editorId) => Channel.GetEditedObject(userContext, editorId);
	}
}
