using System;
using System.Windows;
using TorveNor.Utilities.Messaging;

namespace TorveNor.SL
{
	public static class NotificationBusUtils
	{
		/// <summary>
		/// Listens on the named bus for messages of type T; the handler runs on the UI thread, and the listener is
		/// removed when the owning element is unloaded.
		/// </summary>
		public static void AddListener<T>(FrameworkElement owner, string busName, Action<T> handler)
		{
			var bus = NotificationBusRepository.GetBus(busName);
			string id = bus.AddListener<T>(message => SilverDispatcher.Send(handler, message), MessageThreadOption.ExecuteDetached);
			owner.Unloaded += (s, e) => bus.RemoveListener(id);
		}
	}
}
