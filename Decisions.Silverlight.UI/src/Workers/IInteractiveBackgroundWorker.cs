/*
 * Background worker that can also show a UIElement, interactive or not, optionally hiding title
 * and details, and can hide that control again.
 */
using System.Windows;

namespace Decisions.Silverlight.UI.Workers
{
    public interface IInteractiveBackgroundWorker : IBackgroundWorker
    {
        void ShowControl(UIElement element, bool interactive);

        void ShowControl(UIElement element, bool interactive, bool hideTitleAndDetails);

        void HideInteractiveControl();
    }
}
