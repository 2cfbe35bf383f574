/*
 * Contract for help messages looked up by key, with each call taking the caller's user context.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Translation
{
	/// <summary>Help texts by key.</summary>
	[ServiceContract]
	public interface ITranslationService
	{
		[OperationContract] string[] GetAllHelpMessages(AbstractUserContext userContext);
		/// <summary>
		/// Sends a key together with its default text.
		/// </summary>
		[OperationContract] void AddHelpMessageNeeded(AbstractUserContext userContext, string key, string defaultText);
		[OperationContract] string GetHelpMessage(AbstractUserContext userContext, string key);
	}
}
