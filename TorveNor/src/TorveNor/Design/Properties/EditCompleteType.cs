namespace TorveNor.Design.Properties
{
	/// <summary>How an edit ended (callers spell the cancel both ways).</summary>
	public enum EditCompleteType
	{
		OK,
		Cancel,
		CANCEL = Cancel
	}
}
