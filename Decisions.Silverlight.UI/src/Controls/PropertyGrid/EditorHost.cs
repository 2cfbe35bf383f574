/*
 * Hosts one property editor inside a content control. It creates the editor from the node's editor
 * class name, picks a label style from the editor's label placement, and turns the editor's
 * validation issues into bindable Error and ErrorDetails text. SetEditor is either called directly
 * or, on the first Loaded, driven by an IEditorHostNode data context. When the editor raises
 * ContextPopup, a ContextEditor is built once and handed a new context builder. Its ContextCreated
 * event opens a window, EmptyContextCreated shows a warning, and EditComplete reports the edited
 * context back to the editor and discards the popup state.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.Layers;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Dialogs;
using Decisions.Silverlight.UI.Providers;
using Decisions.Silverlight.UI.Themes;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.Utilities;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    public sealed class EditorHost : ContentControl, INotifyPropertyChanged, IDisposable
    {
        private IPropertyEditor editor;
        private IContextProvider contextProvider;
        private PropertyNodeInformation editorContext;
        private string error;
        private string errorDetails;
        /// <summary>
        /// Registered as attached but read and written through the instance wrapper below; it holds
        /// the text such as "Name:" built in SetEditor.
        /// </summary>
        public static DependencyProperty LabelProperty = DependencyProperty.RegisterAttached("Label", typeof(string), typeof(EditorHost), null);
        /// <summary>
        /// Style key applied when the editor wants its label on the left; it defaults to
        /// "LeftLabel" and can be replaced per host before SetEditor runs.
        /// </summary>
        public static DependencyProperty LeftLabelStyleKeyProperty = DependencyProperty.Register("LeftLabelStyleKey",
            typeof(string), typeof(EditorHost), new PropertyMetadata("LeftLabel"));
        public string Label
        {
            get { return (string) GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string LeftLabelStyleKey
        {
            get { return (string) GetValue(LeftLabelStyleKeyProperty); }
            set { SetValue(LeftLabelStyleKeyProperty, value); }
        }

        public EditorHost()
        {
            // The host itself is skipped by tab navigation.
            IsTabStop = false;
            Loaded += EditorHost_Loaded;
        }

        private void EditorHost_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching first makes the self-wiring below run at most once, even if the control is
            // loaded again.
            Loaded -= EditorHost_Loaded;

            // Only wires itself when SetEditor has not already been called. The node is told its
            // host, and the template is reapplied so the style key chosen in SetEditor takes
            // effect.
            if (editorContext == null && DataContext is IEditorHostNode)
            {
                var host = (IEditorHostNode) DataContext;
                SetEditor(host.ContextProvider, host.NodeInformation);
                host.SetEditor(this);
                OnApplyTemplate();
            }

            // The ContextEditor obtained through GetProvidedStuff, if there is one, is notified
            // that this host exists, whether or not an editor was created.
            var ctxtProvider = this.GetProvidedStuff<ContextEditor>();
            if (ctxtProvider != null)
                ctxtProvider.EditorHostCreated(this);
            
        }

        public IContextProvider PropertyEditorContext
        {
            get { return contextProvider; }
        }

        public PropertyNodeInformation PropertyEditorInformation
        {
            get { return editorContext; }
        }

        public void SetEditor(IContextProvider contextProvider, PropertyNodeInformation editorContext)
        {
            // Set before the editor is created, so the label shows even if creation fails; a
            // display label "Size" gives "Size:".
            Label = String.Format("{0}:", editorContext.PropertyNode.DisplayLabel);
            
            this.contextProvider = contextProvider;
            this.editorContext = editorContext;

			try {
	            // Any exception from the type lookup or construction falls back to the "TopLabel"
	            // style with no editor and no Content, and returns before Error is filled in.
	            editor = Activator.CreateInstance(EditorFactory.GetEditorType(editorContext.PropertyNode.EditorClassName)) as IPropertyEditor;
			} catch {
				ThemeManager.SetStyleKey(this, "TopLabel"); 
				editor = null;
				return;
			}
            // Initialize runs before the event hookups and before LabelPlacement is read, which
            // may depend on the context.
            editor.Initialize(contextProvider, editorContext);
            editor.ContextPopup += OnEditorContextPopup;

            // Left uses the configurable key, Top uses the fixed "TopLabel", and any other
            // placement uses "NoLabel".
            if (editor.LabelPlacement == PropertyEditorLabelPlacement.Left)
            {
                ThemeManager.SetStyleKey(this, LeftLabelStyleKey);
            }
            else if (editor.LabelPlacement == PropertyEditorLabelPlacement.Top)
            {
                ThemeManager.SetStyleKey(this, "TopLabel");
            }
            else
            {
                ThemeManager.SetStyleKey(this, "NoLabel");
            }

            editor.InvalidReasonsChanged += OnEditorInvalidReasonsChanged;
            // Invoked once directly so Error reflects the editor's state at creation, not only
            // after its first change event.
            OnEditorInvalidReasonsChanged(editor, EventArgs.Empty);


            // Content is assigned last, and the Editor property reads Content, so Editor stays
            // null until setup has finished.
            Content = editor;
        }

        internal IPropertyEditor Editor
        {
            get { return Content as IPropertyEditor; }
        }

        #region Context Popup.

        /// <summary>
        /// popContext is created on the first popup and reused until an edit completes; popWindow
        /// is the window currently showing it, if any.
        /// </summary>
        private ContextEditor popContext = null;
        private SilverWindow popWindow = null;
        private void OnEditorContextPopup(IPropertyEditor editor, ContextPopupArgs args)
        {
            // Do we currently have an edit.
            // If so, cancel the previous one before starting the new one.
            if (popContext != null && popContext.Context != null)
            {
                popContext.Context.EditComplete(EditCompleteType.CANCEL);
            }

            // Setup the pop context.
            if (popContext == null)
            {
                popContext = new ContextEditor() { EditorType = PropertyEditorType.COMPLETE };
                popContext.ParentContextEditor = this.GetProvidedStuff<ContextEditor>();
                popContext.VerticalAlignment = VerticalAlignment.Stretch;
                popContext.HorizontalAlignment = HorizontalAlignment.Stretch; // Get rid of horiz scroll bars that are not necessary.

                popContext.ShowOkCancelButtons = true;

                popContext.EditComplete += OnPopContextEditComplete;
            }
            
            // Do we currently have a window (basically was the last "pop context" cancelled or finished.)
            // If we do, then just kill it.
            if (popWindow != null)
                popWindow.Close();

            ContextMenuView.HideMenu();

            // Unhook the events so they are not attached twice.
            popContext.ContextCreated -= OnPopContext;
            popContext.EmptyContextCreated -= OnPopEmptyContext;
            
            // Hook the events in to listen for the a load, then we will pop.
            popContext.ContextCreated += OnPopContext;
            popContext.EmptyContextCreated += OnPopEmptyContext;

            // Finally set it.
            popContext.SetContextBuilder(args.ContextBuilder);

        }

        private void OnPopContext(object sender, ContextCreatedEventArgs args)
        {
            // Both handlers are detached so each builder opens at most one window or one warning.
            if (sender is ContextEditor)
            {
                ((ContextEditor)sender).ContextCreated -= OnPopContext; //Remove event
                ((ContextEditor)sender).EmptyContextCreated -= OnPopEmptyContext;
            }

            popWindow = new SilverWindow(popContext)
                            {
                                Title = "Edit object",
                                CanClose = true,
                                CanMaximize = false,
                                CanResize = true,
                            };

            // If the window closes without a true DialogResult, for example through its close
            // button, the pending edit is cancelled.
            popWindow.Closed += (o, eventArgs) =>
                {
                    // Indicate what the result is to the editor.
                    if (!(popContext.DialogResult ?? false))
                        popContext.Context.EditComplete(EditCompleteType.CANCEL);
                };
            popWindow.Show();
        }

        private void OnPopEmptyContext(object sender, ContextCreatedEventArgs args)
        {
            if (sender is ContextEditor)
            {
                ((ContextEditor)sender).ContextCreated -= OnPopContext; //Remove event
                ((ContextEditor)sender).EmptyContextCreated -= OnPopEmptyContext;
            }
           
            MessageDialog.Warn("There are no editable properties on this data object.");
        }

        /// <summary>
        /// The editor gets the edited context first. The window is then closed while popContext is
        /// still set, because the Closed handler reads it. Clearing popContext makes the next popup
        /// build a fresh ContextEditor.
        /// </summary>
        private void OnPopContextEditComplete(object sender, EventArgs e)
        {
            if (popContext != null && editor != null)
                editor.ContextPopupClosed(true, popContext.Context);

            if (popWindow != null)
            {
                popWindow.Close();
                popWindow = null;
            }

            if (popContext != null)
            {
                popContext.EditComplete -= OnPopContextEditComplete;
                popContext = null;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public string Error
        {
            get { return error; }
            // Changing Error also raises the details notifications, so every binding on these four
            // properties refreshes together.
            set
            {
                if (error == value) return;
                error = value;
                OnPropertyChanged("Error");
                OnPropertyChanged("HasError");
                OnPropertyChanged("ErrorDetails");
                OnPropertyChanged("HasErrorDetails");
            }
        }

        public bool HasError
        {
            get { return !String.IsNullOrEmpty(error); }
        }

        public string ErrorDetails
        {
            get { return errorDetails; }
            set
            {
                if (errorDetails == value) return;
                errorDetails = value;
                OnPropertyChanged("ErrorDetails");
                OnPropertyChanged("HasErrorDetails");
            }
        }

        public bool HasErrorDetails
        {
            get { return !String.IsNullOrEmpty(errorDetails); }
        }

        void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnEditorInvalidReasonsChanged(object sender, EventArgs e)
        {
            // With no editor, a single "Could not create editor." issue is reported instead.
            ValidationIssue[] reasons = editor == null
                                            ? new[] {new ValidationIssue("factory", "Could not create editor.")}
                                            : editor.InvalidReasons;
            bool hasError = !reasons.IsEmpty();
            if (hasError == false)
            {
                Error = String.Empty;
                ErrorDetails = String.Empty;
            }
            else if (hasError == true)
            {
                StringBuilder reason = new StringBuilder();
                StringBuilder details = new StringBuilder();

                // With two issues whose reasons are "A" and "B", Error becomes "A" and "B" on
                // separate lines. Each detail is followed by a blank line, and Trim drops the
                // trailing line breaks.
                foreach (ValidationIssue issue in reasons)
                {
                    reason.AppendLine(issue.Reason);
                    details.AppendLine(issue.Details);
                    details.AppendLine();
                }

                Error = reason.ToString().Trim();
                ErrorDetails = details.ToString().Trim();
            }
        }

        #region Disposable
        ~EditorHost()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // Only the explicit Dispose path disposes the editor; the finalizer call does nothing.
            if (isDisposing && editor is IDisposable)
                ((IDisposable) editor).Dispose();
        }
        #endregion

        internal void FocusWhenLoaded()
        {
            // Does nothing when editor creation failed.
            if (editor != null)
                editor.FocusWhenLoaded();
        }
    }
}
