using System;
using System.ServiceModel;
using System.Windows.Browser;
using TorveNor.ServiceLayer.Services.ClientEvents;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.ServiceLayer.Services.Translation;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.SL
{
	/// <summary>
	/// The signed-in user's context and the server services the client calls, reached on the server that served the page
	/// (http://host/API/ServiceName).
	/// </summary>
	public static class SilverServices
	{
		static IClientEventsService clientEventsService;
		static ITranslationService translationService;
		static IImageService imageService;

		public static AbstractUserContext Context { get; set; }

		public static IClientEventsService ClientEventsService => clientEventsService ?? (clientEventsService = Create<IClientEventsService>("ClientEventsService"));

		public static ITranslationService TranslationService => translationService ?? (translationService = Create<ITranslationService>("TranslationService"));

		public static IImageService ImageService => imageService ?? (imageService = Create<IImageService>("ImageService"));

		/// <summary>Drops the event service's channel, so the next call opens a new one.</summary>
		public static void ResetClientEventsService()
		{
			var old = clientEventsService as ICommunicationObject;
			clientEventsService = null;
			if (old != null) old.Abort();
		}

		static T Create<T>(string serviceName)
		{
			var address = new Uri(HtmlPage.Document.DocumentUri, "/API/" + serviceName);
			return ChannelFactory<T>.CreateChannel(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, new EndpointAddress(address));
		}
	}
}
