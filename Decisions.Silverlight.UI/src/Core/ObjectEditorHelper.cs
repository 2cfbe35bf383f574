/*
 * Creates the object editor named in an EditorInformation and shows it. An editor with a custom UI
 * presents itself. Any other editor must be a UI element and is hosted in a resizable SilverWindow
 * titled with the information's Name. In both cases the context menu is hidden first, and
 * Initialize receives the context, the provider and the information before the editor is shown.
 * Execute is an extension shorthand for ExecuteObjectEditor.
 */
using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Controls.Layers;
using TorveNor.Design.Properties;
using TorveNor.Utilities;
using System;

namespace Decisions.Silverlight.UI.Core
{
    public static class ObjectEditorHelper
    {
        public static void Execute(this EditorInformation information, ISilverContext context, IContextProvider provider)
        {
            ExecuteObjectEditor(information, context, provider);
        }

        public static void ExecuteObjectEditor(EditorInformation information, ISilverContext context, IContextProvider provider)
        {
            IObjectEditor editor;

            try
            {
                // A null result is turned into an exception, so it fails through the same path as
                // a failed instantiation: an InvalidOperationException that wraps the cause.
                editor = TypeUtilities.InstantiateFromString<IObjectEditor>(information.EditorClassName);

                if (editor == null)
                    throw new NullReferenceException();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Could not create IObjectEditor.", e);
            }

            ContextMenuView.HideMenu();

            if (editor is IObjectEditorCustomUI)
            {
                // Initialize must come before Execute on a custom UI editor.
                editor.Initialize(context, provider, information);
                ((IObjectEditorCustomUI)editor).Execute(context);
            }
            else
            {
                if (!(editor is System.Windows.UIElement))
                    throw new InvalidOperationException("IObjectEditor is not an UIElement.");

                SilverWindow window = new SilverWindow((System.Windows.FrameworkElement)editor)
                {
                    CanResize = true,
                    Title = information.Name
                };

                // Initialize runs after the window is built around the editor but before Show.
                editor.Initialize(context, provider, information);
                window.Show();
            }
        }
    }
}
