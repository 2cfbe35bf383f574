/*
 * Wizard step that builds its own UI, lists its next-step button labels, and takes Submit with a
 * button name or Cancel.
 */
using System.Windows;

namespace Decisions.Silverlight.UI.Controls.MiniWizard
{
    public interface IMiniWizardStep
    {
        string[] NextStepButtons { get; }

        bool IsValid { get; }
        void Submit(string button);
        void Cancel();

        event System.Action<IMiniWizardStep> MoveNext;
        event System.Action Completed;
        UIElement CreateUI();
    }
}
