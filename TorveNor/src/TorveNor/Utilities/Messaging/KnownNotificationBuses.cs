namespace TorveNor.Utilities.Messaging
{
	/// <summary>Names of the buses shared across the application.</summary>
	public static class KnownNotificationBuses
	{
		public const string FolderNotificationBus = "Folder Notification Bus";
	}
}
