namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
	/// <summary>A designer surface that components are placed on.</summary>
	public interface ISilverSurface
	{
	}
}
