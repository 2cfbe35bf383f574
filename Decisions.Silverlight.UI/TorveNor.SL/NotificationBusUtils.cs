using System;
using System.Windows.Threading;
using TorveNor.Utilities.Messaging;

namespace TorveNor.SL
{
	/// <summary>Listens on a named notification bus for a control: each message reaches the listener on the control's UI thread.</summary>
	public static class NotificationBusUtils
	{
		public static string AddListener<T>(DispatcherObject owner, string busName, Action<T> listener)
		{
			return NotificationBusRepository.GetBus(busName).AddListener<T>(message => SilverDispatcher.BeginInvoke(owner, () => listener(message)), MessageThreadOption.ExecuteInline);
		}
	}
}
