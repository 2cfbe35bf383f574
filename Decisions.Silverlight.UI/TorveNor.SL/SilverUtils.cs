namespace TorveNor.SL
{
	/// <summary>Application-wide client flags.</summary>
	public static class SilverUtils
	{
		/// <summary>Set once the server's event service has answered.</summary>
		public static bool IsSHMAvailable { get; set; }

		/// <summary>Set by the application while it shuts down.</summary>
		public static bool IsApplicationShutingDown { get; set; }
	}
}
