/*
 * Sort directions for report design. Unset shares None's value, so the two compare equal.
 */
namespace TorveNor.Design.Report
{
	public enum SortOrder
	{
		None,
		Ascending,
		Descending,
		Unset = None
	}
}
