namespace TorveNor.Design.Report.Matrix
{
	/// <summary>A value picked from the data (Select) or a closing total (Closure).</summary>
	public enum DataDimensionType
	{
		Select,
		Closure
	}
}
