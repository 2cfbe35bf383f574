namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>A window that its content can close with a dialog result.</summary>
    public interface ISilverWindow
    {
        void Close(bool? dialogResult);
    }
}
