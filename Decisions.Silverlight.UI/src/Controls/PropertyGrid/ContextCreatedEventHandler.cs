/*
 * Delegate type for handlers of a property grid context-created event, given
 * ContextCreatedEventArgs.
 */
using System.Windows;
using System.Windows.Controls;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls.PropertyGrid;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    public delegate void ContextCreatedEventHandler(object sender, ContextCreatedEventArgs args);
}
