using System;

namespace TorveNor.ServiceLayer.Services.Translation
{
	/// <summary>A help text added, changed or removed on the server, by its key.</summary>
	[Serializable]
	public class HelpEvent
	{
		public HelpEventType EventType { get; set; }
		public string Key { get; set; }
	}
}
