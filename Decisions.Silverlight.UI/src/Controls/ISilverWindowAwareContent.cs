namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>Content that is told which window hosts it (null when it leaves the window).</summary>
    public interface ISilverWindowAwareContent
    {
        void SetWindow(ISilverWindow window);
    }
}
