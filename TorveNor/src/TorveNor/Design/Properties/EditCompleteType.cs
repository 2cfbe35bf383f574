namespace TorveNor.Design.Properties
{
	/// <summary>How an edit ended (callers spell some two ways, which share one value).</summary>
	public enum EditCompleteType
	{
		OK,
		Cancel,
		Accept,
		Save,
		CloseWithoutRemoving,
		Ok = OK,
		CANCEL = Cancel
	}
}
