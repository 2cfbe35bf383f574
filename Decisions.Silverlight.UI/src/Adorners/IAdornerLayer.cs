namespace Decisions.Silverlight.UI.Adorners
{
    /// <summary>The layer over a designer surface that form components draw their adorners on.</summary>
    public interface IAdornerLayer
    {
    }
}
