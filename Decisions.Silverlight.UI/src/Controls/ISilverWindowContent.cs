using System.Windows;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>Window options a content asks for; null leaves the option to the window.</summary>
    public interface ISilverWindowContent
    {
        string WindowTitle { get; }
        bool? CanMaximize { get; }
        bool? CanResize { get; }
        bool? CanMove { get; }
        bool? CanClose { get; }
        bool? AutoFocusContent { get; }
        Size? DefaultWindowSize { get; }
    }
}
