/*
 * Contract for a mini wizard panel, which exposes only a Closed event.
 */
using System;
using System.Windows;
using Decisions.Silverlight.UI.Controls.MiniWizard;

namespace Decisions.Silverlight.UI.Controls.MiniWizard
{
    public interface IMiniWizardPanel
    {
        event EventHandler Closed;
    }
}
