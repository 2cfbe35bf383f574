/*
 * Keeps a static, lock-guarded cache from help message keys to their texts, which come from the
 * translation service. Initialize seeds the keys with null texts and subscribes once to the help
 * notification bus, whose added, changed and removed events keep the cache in step. Null texts are
 * fetched lazily by GetHelpMessage. On the UI thread each service call runs on a separate thread,
 * so a first read of a key may return null until that fetch has stored the text.
 */
using TorveNor;
using TorveNor.ServiceLayer.Services.Translation;
using TorveNor.SL;
using TorveNor.Utilities.Messaging;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Logging;
using System.Collections.Generic;
using System.Linq;

namespace Decisions.Silverlight.UI
{
    public class HelpSystemHelper
    {
		const string HELP_NOTIFICATION_BUS = "Help Notification Bus";
		const string HELP_EVENT_ID = "CD59EA1A-7E04-4F79-A3CF-A65C73D85665";
		static Log log = SilverLog.CreateLog("HelpSystemHelper");
		/// <summary>
		/// Set once the listener is attached, so repeated Initialize calls subscribe only once.
		/// </summary>
		static string listenerId=null;

		private static readonly Dictionary<string, string> helpMessages = new Dictionary<string,string>();

		private static readonly object lockObject = new object();

        public static void Initialize()
        {

            //read in all the keys
            string[] helpMessageKeys = null;

            // On the UI thread the fetch runs on another thread, which seeds the keys itself
            // once they have arrived.
            if (SilverDispatcher.IsOnUIThread)
                SilverDispatcher.StartSafeThread(() => SeedHelpMessageKeys(SilverServices.TranslationService.GetAllHelpMessages(SilverServices.Context)));
            else
                helpMessageKeys = SilverServices.TranslationService.GetAllHelpMessages(SilverServices.Context);

            // On the UI thread helpMessageKeys is still null here, so this call returns at once
            // and the background fetch seeds the keys instead.
            SeedHelpMessageKeys(helpMessageKeys);

            if (string.IsNullOrEmpty(listenerId)) {
                listenerId = NotificationBusRepository.GetBus(HELP_NOTIFICATION_BUS).AddListener<HelpEvent>(
                    ServerMessageListener,
                    MessageThreadOption.ExecuteDetached
                );
				// Server event forwarding is registered only when a service context exists.
				if( SilverServices.Context != null ) {
					ClientEventsHandler.Register( HELP_EVENT_ID, HELP_NOTIFICATION_BUS );
				}
            }
        }

		/// <summary>
		/// Each new key starts with a null text, and a key already present keeps whatever text it
		/// has cached.
		/// </summary>
		private static void SeedHelpMessageKeys(string[] keys) {
			if( keys == null )
				return;
			lock( lockObject ) {
				foreach( string messageKey in keys ) {
					if( !helpMessages.ContainsKey( messageKey ) )
						helpMessages.Add( messageKey, null );
				}
			}
		}

		/// <summary>
		/// Event types other than added, changed and removed are ignored.
		/// </summary>
		private static void ServerMessageListener(HelpEvent message) {
			switch( message.EventType ) {
				case HelpEventType.Added:
					AddedHelpMessage( message.Key );
					break;
				case HelpEventType.Changed:
					ChangedHelpMessage( message.Key );
					break;
				case HelpEventType.Removed:
					RemovedHelpMessage( message.Key );
					break;
			}
		}

		private static void RemovedHelpMessage(string key) {
			lock( lockObject )
				if( helpMessages.ContainsKey( key ) )
					helpMessages.Remove( key );
		}

		/// <summary>
		/// A newly added key is fetched right away rather than waiting for a read.
		/// </summary>
		private static void AddedHelpMessage(string key) {
			lock( lockObject ) {
				if( !helpMessages.ContainsKey( key ) ) {
					helpMessages.Add( key, null );
					SetHelpMessage( key );
				}
			}
		}

		/// <summary>
		/// Changes to keys the cache does not hold are ignored; known keys are fetched again.
		/// </summary>
		private static void ChangedHelpMessage(string key) {
			lock( lockObject ) {
				if( helpMessages.ContainsKey( key ) )
					SetHelpMessage( key );
			}
		}

		/// <summary>
		/// Returns a help string by its key. Will perform a service call to retrieve the string from the Repository.
		/// </summary>
		/// <param name="key">Unique key to identify the Help string in the repository</param>
		/// <returns>A string retrieved from the Repository</returns>
		public static string GetHelpMessage(string key)
		{
			// A null or empty key returns null without touching the cache.
			if (string.IsNullOrEmpty(key))
				return null;

			lock( lockObject ) {
				if( helpMessages.ContainsKey( key ) ) {
					
					//if there is no value in memory, we need to get it from the service to overwrite null
					if (helpMessages[key] == null)
					{
						// Off the UI thread the text is stored before the return below; on the UI
						// thread only the fetch is started, so the current null is returned.
						SetHelpMessage(key);
					}
					return helpMessages[key];
				}
			}

			return null;
		}

		/// <summary>
		/// Registers a key the cache lacks and tells the translation service that a message for it
		/// is needed.
		/// </summary>
		public static void EnsureHelpMessageKeyExists(string key)
		{
			if (helpMessages.ContainsKey(key)) return;

			AddHelpMessageKey(key);
		}

		private static void AddHelpMessageKey(string key)
		{
			log.LogDebug( typeof( HelpSystemHelper ).GetType(), "adding new help message with key: {0}", key );

			// A null text means a later GetHelpMessage call will try to fetch it.
			helpMessages.Add(key, null);
			if (SilverDispatcher.IsOnUIThread)
				SilverDispatcher.StartSafeThread(() => { SilverServices.TranslationService.AddHelpMessageNeeded(SilverServices.Context, key, null); });
			else 
				SilverServices.TranslationService.AddHelpMessageNeeded(SilverServices.Context, key, null);
		}

		private static void SetHelpMessage(string key)
		{
			log.LogDebug( typeof( HelpSystemHelper ).GetType(), "getting help message by key: {0}", key );

			if (SilverDispatcher.IsOnUIThread)
				SilverDispatcher.StartSafeThread(() => {
					string text = SilverServices.TranslationService.GetHelpMessage(SilverServices.Context, key);
					// Re-checks the key under the lock, because a removed event may have dropped
					// it before the text arrived.
					lock( lockObject ) {
						if( helpMessages.ContainsKey( key ) )
							helpMessages[key] = text;
					}
				});
			else 
				helpMessages[key] = SilverServices.TranslationService.GetHelpMessage(SilverServices.Context, key);
		}

		/// <summary>
		/// Returns an array copy of the current keys, so callers can iterate it while the cache
		/// changes.
		/// </summary>
		public static string[] GetAllHelpMessageKeys()
		{
			return helpMessages.Select(hk => hk.Key).ToArray();
		}
    }
}
