namespace TorveNor.Design
{
	/// <summary>Settings of the designers.</summary>
	public class DesignerSettings
	{
	}
}
