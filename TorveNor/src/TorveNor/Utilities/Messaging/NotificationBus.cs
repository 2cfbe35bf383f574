using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TorveNor.Utilities.Messaging
{
	/// <summary>A named in-process channel: each message sent is handed to the listeners registered for its type.</summary>
	public class NotificationBus
	{
		readonly Dictionary<string, Action<object>> listeners = new Dictionary<string, Action<object>>();

		public NotificationBus(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>Registers a listener for messages of type T and returns its id.</summary>
		public string AddListener<T>(Action<T> listener, MessageThreadOption option)
		{
			string id = Guid.NewGuid().ToString();
			Action<object> call = message =>
			{
				if (!(message is T)) return;
				if (option == MessageThreadOption.ExecuteDetached)
					ThreadPool.QueueUserWorkItem(_ => listener((T)message));
				else
					listener((T)message);
			};
			lock (listeners) listeners.Add(id, call);
			return id;
		}

		public void RemoveListener(string listenerId)
		{
			lock (listeners) listeners.Remove(listenerId);
		}

		public void Send(object message)
		{
			Action<object>[] current;
			lock (listeners) current = listeners.Values.ToArray();
			foreach (var call in current)
				call(message);
		}
	}
}
