using System;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Providers;
using TorveNor.Design.Properties;
using TorveNor.Utilities;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>
    /// Shows an object editor inside a ContextEditor: an editor that is a control is hosted in place; any other
    /// (custom UI) editor gets a button that runs it.
    /// </summary>
    public sealed class ObjectEditorHost : ContentControl
    {
        readonly EditorInformation information;
        readonly IContextProvider provider;

        public ObjectEditorHost(EditorInformation information, IContextProvider provider)
        {
            this.information = information;
            this.provider = provider;
            Loaded += OnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoaded;
            var context = this.GetProvidedStuff<ISilverContext>();
            var editor = TypeUtilities.InstantiateFromString<IObjectEditor>(information.EditorClassName);
            if (editor is UIElement && !(editor is IObjectEditorCustomUI))
            {
                Content = editor;
                editor.Initialize(context, provider, information);
                return;
            }
            var button = new Button { Content = information.Name, HorizontalAlignment = HorizontalAlignment.Left };
            button.Click += (s, a) =>
            {
                information.Execute(context, provider);
                var owner = this.GetProvidedStuff<ContextEditor>();
                if (owner != null) owner.ObjectEditorExecuted(information);
            };
            Content = button;
        }
    }
}
