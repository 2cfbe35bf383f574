namespace Decisions.Silverlight.UI.Utilities
{
    /// <summary>The direction a designer gradient runs in.</summary>
    public enum DesignerGradientDirection
    {
        LeftToRight,
        TopToBottom,
        BottomRight
    }
}
