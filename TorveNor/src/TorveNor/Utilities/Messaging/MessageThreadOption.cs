namespace TorveNor.Utilities.Messaging
{
	/// <summary>Whether a listener runs on the sender's thread or on a pool thread of its own.</summary>
	public enum MessageThreadOption
	{
		ExecuteInline,
		ExecuteDetached
	}
}
