using System.Collections.Generic;

namespace TorveNor.Utilities.Messaging
{
	/// <summary>The process's notification buses by name; a bus is made the first time it is asked for.</summary>
	public static class NotificationBusRepository
	{
		static readonly Dictionary<string, NotificationBus> buses = new Dictionary<string, NotificationBus>();

		public static NotificationBus GetBus(string name)
		{
			lock (buses)
			{
				NotificationBus bus;
				if (!buses.TryGetValue(name, out bus))
					buses.Add(name, bus = new NotificationBus(name));
				return bus;
			}
		}

		public static void Send(string busName, object message)
		{
			GetBus(busName).Send(message);
		}
	}
}
