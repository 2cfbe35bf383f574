using System.Windows;

namespace Decisions.Silverlight.UI.Dialogs
{
    /// <summary>Content that gives the size its pop-up window opens with.</summary>
    public interface IPersistPopupSize
    {
        Size? DefaultWindowSize { get; }
    }
}
