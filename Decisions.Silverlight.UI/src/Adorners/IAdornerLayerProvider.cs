namespace Decisions.Silverlight.UI.Adorners
{
    /// <summary>A designer context that owns an adorner layer.</summary>
    public interface IAdornerLayerProvider
    {
    }
}
