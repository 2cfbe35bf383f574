using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
	/// <summary>Editing an object in a form: a context is made for the object given, and the edited object read back by its editor id.</summary>
	[ServiceContract]
	public interface IFormEditService
	{
		[OperationContract] string GetEditObjectContext(AbstractUserContext userContext, DataPair input);
		[OperationContract] DataPair GetEditedObject(AbstractUserContext userContext, string editorId);
	}
}
