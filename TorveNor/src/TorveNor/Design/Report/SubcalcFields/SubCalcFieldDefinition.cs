namespace TorveNor.Design.Report.SubcalcFields
{
	/// <summary>A sub-total of a report column.</summary>
	public class SubCalcFieldDefinition
	{
	}
}
