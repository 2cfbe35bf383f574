/*
 * Hosts an editing session for an IContextProvider inside a property-grid control. A
 * ContextBuilder produces the provider, builder_ContextCreated checks that it has root nodes and
 * hands it to the UI thread, and CreateNewContext fills contentZone with object editors plus one
 * default grid chosen from the display properties. While a provider is current, its NodeChanged
 * events refresh a list of validation issues that are not tied to any property node. Its
 * AfterEditComplete event records the dialog result, raises EditComplete, releases the provider
 * and closes the hosting window. The OK and Cancel buttons, or EndEdit, ask the provider to
 * complete, and OK is refused while validation breaks exist. Shared objects are looked up by type
 * on this editor first and then up a chain of parent editors.
 */
using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Dialogs;
using Decisions.Silverlight.UI.LocalServices;
using Decisions.Silverlight.UI.Themes;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.SL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Decisions.Silverlight.UI.Providers;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>
    /// This is the base control for the Property Grid.  The render host will turn its attention to this control and roll out all that is to come.
    /// </summary>
    public partial class ContextEditor
        : ContentControl,
          IObjectEditor,
          ISilverWindowAwareContent, ISilverWindowContent,
          IProviderContainer, IPersistPopupSize
    {
        public ContextEditor()
        {

            InitializeComponent();
            // Defaults set here: the enhanced tree editor, object editors shown, and validation
            // tested on OK. The other display flags start false, so a plain tree is rendered
            // unless a caller changes them before a context is created.
            this.EditorType = PropertyEditorType.EnhancedTree;
            this.DisplayObjectEditors = true;
            this.TestValidationOnCommit = true;
        }

        /// <summary>
        /// Holds the full issue array last passed to SetGlobalIssues, before property-bound issues
        /// are filtered out, so GetCurrentValidationIssues can report every issue.
        /// </summary>
        TorveNor.ValidationIssue[] lastGlobalIssues = null;

        public IContextProvider Context
        {
            // Returns the provider that is currently active. This can differ from the object given
            // to the setter, because CreateNewContext may wrap it in a PassthroughContextProvider.
            // It stays null until the builder's ContextCreated event has led to CreateNewContext
            // running.
            get { return this.context; }
            // Setting a provider goes through the same builder path as SetContextBuilder, which
            // releases whatever context is current first.
            set { this.SetContextBuilder(new KnownContextBuilder(value)); }
        }

        public bool DisplayFirstLevelAsWizard { get; set; }
        public bool DisplayObjectEditors { get; set; }
        public bool DisplayFirstLevelAsTabs { get; set; }
        public bool HideFirstLevel { get; set; }
        public PropertyEditorType EditorType { get; set; }
        /// <summary>
        /// Passed to every PropertyGridTree this control creates as its default editor.
        /// </summary>
        internal bool IsEmbedded { get; set; }

        public Style PropertyGridStyle { get; set; }

        /// <summary>
        /// When true, the context provider will be wrapped as a "passthrough" context provider,
        /// and the NodeChanged event will provide useful information in e.HistoryNode.
        /// 
        /// This setting is necessary to have undo/redo functionality in the Step Editor modal.
        /// </summary>
        public bool WrapContextProvider { get; set; }

        /// <summary>
        /// This flag indicates if we should run TestValidation on the context provider when pressing the OK button.  
        /// If it returns any invalid reasons, we will abort the commit and show the uesr the error messages.
        /// </summary>
        public bool TestValidationOnCommit { get; set; }


        public event ContextCreatedEventHandler ContextCreated;
        public event ContextCreatedEventHandler EmptyContextCreated;
        private void OnContextCreated(IContextProvider provider)
        {
            if (ContextCreated != null)
                ContextCreated(this, new ContextCreatedEventArgs(provider));
        }
        private void OnEmptyContextCreated(IContextProvider provider)
        {
            if (EmptyContextCreated != null)
                EmptyContextCreated(this, new ContextCreatedEventArgs(provider));
        }

        private ContextBuilder builder;
        public void SetContextBuilder(ContextBuilder builder)
        {
            // The old context is released, with EditComplete called on it, before the builder is
            // swapped, so its editors never linger beside the new ones.
            this.ReleaseCurrentContext(true);

            if (this.builder != null)
            {
                // Unsubscribing the previous builder stops a late ContextCreated from it from
                // rendering over the new builder's context.
                this.builder.ContextCreated -= new EventHandler(builder_ContextCreated);
            }

            this.builder = builder;
            // A null builder just clears the control and leaves it empty.
            if (this.builder == null)
                return;

            this.builder.ContextCreated += new EventHandler(builder_ContextCreated);
            try
            {
                // A failure here is shown in a popup rather than rethrown, and the builder stays
                // subscribed, so a later ContextCreated from it is still handled.
                builder.CreateContext();
            }
            catch (Exception e)
            {
                SilverErrorPopup.ShowExeption("Error creating context provider.", e);
            }
        }
        private void ReleaseCurrentContext(bool callEditComplete)
        {
            // Iterates a copy of the children so that removing each one does not change the
            // collection being enumerated. Children that implement IDisposable are disposed as
            // they are removed.
            foreach (var child in new List<UIElement>(this.contentZone.Children.Cast<UIElement>()))
            {
                if (child == null)
                    continue;
                this.contentZone.Children.Remove(child);
                if (child is IDisposable)
                    ((IDisposable)child).Dispose();
            }
            this.globalIssuesList.ItemsSource = null;

            if (this.context != null)
            {
                // Handlers are removed before EditComplete is called, so any AfterEditComplete the
                // provider raises during that call never reaches context_AfterEditComplete and
                // cannot close the window or dispatch a second release.
                this.context.NodeChanged -= new ContextProviderEventHandler(context_NodeChanged);
                this.context.AfterEditComplete -= new ContextProviderEditCompleteEventHandler(context_AfterEditComplete);
                if (callEditComplete)
                {
                    // With the OK and Cancel buttons shown, an abandoned context is cancelled.
                    // When they are hidden, as after RemoveBorder, there is no explicit commit
                    // step, so the context is completed as OK instead.
                    this.context.EditComplete(
                        this.ShowOkCancelButtons
                        ? EditCompleteType.Cancel 
                        : EditCompleteType.OK);
                }
                if (this.context is IDisposable)
                    ((IDisposable)this.context).Dispose();
                this.context = null;
            }
        }
        void builder_ContextCreated(object sender, EventArgs e)
        {
            // A builder that produced no context is ignored.
            IContextProvider context = ((ContextBuilder)sender).Context;
            if (context == null)
                return;

            ObjectEditorInformation objectInformation = context.GetObjectEditors();
            var rootNodes = context.GetRootNodes();
            // A context with no root nodes is not rendered. Subscribers are told through
            // EmptyContextCreated, and the current content and WindowId are left as they are.
            if (rootNodes == null || rootNodes.Length <= 0)
            {
                OnEmptyContextCreated(context);
                return;
            }

            // Set WindowId
            var pathBuilder = new System.Text.StringBuilder();
            // WindowId is each root name followed by a slash. For roots "Step" and "Inputs" it
            // becomes "Step/Inputs/".
            foreach ( var root in rootNodes )
                pathBuilder.AppendFormat("{0}/", root.Name);
            this.WindowId = pathBuilder.ToString();
                
            // Once we have a context and some information about how to show it, it's time to ask for a render from the UI thread
            SilverDispatcher.Send<IContextProvider, ObjectEditorInformation>(CreateNewContext, context, objectInformation);
        }

        private void CreateNewContext(IContextProvider context, ObjectEditorInformation objectInformation)
        {
            // Releases any context that became current after SetContextBuilder ran, completing it
            // as in ReleaseCurrentContext.
            this.ReleaseCurrentContext(true);

            if (!this.WrapContextProvider)
            {
                this.context = context;
            }
            else
            {
                var provider = new PassthroughContextProvider(context);
                // Wrapper changes are forwarded as EditedContextGotDirty. The handler only acts
                // when the sender is still the current context, so events from a wrapper that has
                // been replaced are ignored.
                provider.SomethingChanged += this.OnSomethingChangedInWrapperContext;
                this.context = provider;
            }

            this.context.NodeChanged += new ContextProviderEventHandler(context_NodeChanged);
            this.context.AfterEditComplete += new ContextProviderEditCompleteEventHandler(context_AfterEditComplete);

            List<EditorInformation> fullscreenEdits = new List<EditorInformation>();
            List<EditorInformation> tabbedGridEdits = new List<EditorInformation>();
            List<EditorInformation> wizardGridEdits = new List<EditorInformation>();
            // When DisplayObjectEditors is false or there is no editor information, all three
            // lists stay empty and only the default grid below is shown.
            if (this.DisplayObjectEditors && objectInformation != null && objectInformation.Editors != null && objectInformation.Editors.Length > 0)
            {
                foreach (EditorInformation ei in objectInformation.Editors)
                {
                    // Null entries and Taskbar editors are never hosted in the content zone.
                    // Editor types other than the three listed below are dropped as well.
                    if (ei == null || ei.EditorType == ObjectEditorType.Taskbar)
                        continue;
                    if (ei.EditorType == ObjectEditorType.FullScreen)
                        fullscreenEdits.Add(ei);
                    else if (ei.EditorType == ObjectEditorType.TabbedGrid)
                        tabbedGridEdits.Add(ei);
                    else if (ei.EditorType == ObjectEditorType.WizardGrid)
                        wizardGridEdits.Add(ei);
                }
            }

            // Full Screen editors come first
            foreach (EditorInformation editor in fullscreenEdits)
            {
                // Each host is built with the active provider, which is the wrapper when
                // WrapContextProvider is set.
                EditorInformation ed = editor;
                this.contentZone.Children.Add(new ObjectEditorHost(ed, this.context));
            }

            // The default grid is only added when no wizard-grid editors exist, because those take
            // its place in the content zone. The final order is full-screen editors, then the
            // default grid or wizard grids, then tabbed grids.
            if (wizardGridEdits.Count == 0)
            {

                IObjectEditor normalEditor = null;
                // The checks below run in priority order: wizard first, then tabs (either flag or
                // EditorType), then the three tree types. Any other EditorType leaves normalEditor
                // null, so no default grid is shown.
                if (this.DisplayFirstLevelAsWizard == true)
                {
                    // Each branch also picks the scroll viewer's theme style. Only EnhancedTree
                    // uses "TreeScrollViewer".
                    ThemeManager.SetStyleKey(this.contentZoneScrollViewer, "ContextMenuViewScrollViewer");
                    normalEditor = new WizardPropertyGridView();
                }
                else if (this.DisplayFirstLevelAsTabs == true
                    || this.EditorType == PropertyEditorType.Tabbed
                    )
                {
                    ThemeManager.SetStyleKey(this.contentZoneScrollViewer, "ContextMenuViewScrollViewer");
                    normalEditor = new PropertyGridTabControl();
                }
                else if (this.EditorType == PropertyEditorType.ClassicTree)
                {
                    ThemeManager.SetStyleKey(this.contentZoneScrollViewer, "ContextMenuViewScrollViewer");
                    var tempNormalEditor = new PropertyGridTree("AlternatePropertyGrid");

                    tempNormalEditor.HideTopLevelGroup = HideFirstLevel;

                    tempNormalEditor.IsEmbedded = IsEmbedded;
                    normalEditor = tempNormalEditor;
                }
                else if (EditorType == PropertyEditorType.ClassicFlowTree)
                {
                    ThemeManager.SetStyleKey(this.contentZoneScrollViewer, "ContextMenuViewScrollViewer");
                    var tempNormalEditor = new PropertyGridTree("FlowAlternatePropertyGrid");
                    tempNormalEditor.HideTopLevelGroup = HideFirstLevel;
                    tempNormalEditor.IsEmbedded = IsEmbedded;
                    normalEditor = tempNormalEditor;
                }
                else if (EditorType == PropertyEditorType.EnhancedTree)
                {
                    ThemeManager.SetStyleKey(this.contentZoneScrollViewer, "TreeScrollViewer");
                    // Only the enhanced tree is styled from PropertyGridStyle; the classic trees
                    // use fixed style names.
                    var tempNormalEditor = new PropertyGridTree(PropertyGridStyle);
                    tempNormalEditor.HideTopLevelGroup = HideFirstLevel;
                    tempNormalEditor.IsEmbedded = IsEmbedded;
                    normalEditor = tempNormalEditor;
                }

                // this will be the default grid if there are no other grids available above.
                if (normalEditor != null)
                {
                    // The editor is placed in the visual tree before Initialize is called with the
                    // provider.
                    this.contentZone.Children.Add((UIElement)normalEditor);
                    normalEditor.Initialize(this.GetProvidedStuff<ISilverContext>(), this.context, null);
                }
            }
            else
            {
                // otherwise, add wizard grids to the same content zone as the normal editor.
                foreach (EditorInformation editor in wizardGridEdits)
                {
                    EditorInformation ed = editor;
                    this.contentZone.Children.Add(new ObjectEditorHost(ed, this.context));
                }
            }

            // Tabbed Grids come last
            foreach (EditorInformation editor in tabbedGridEdits)
            {
                EditorInformation ed = editor;
                this.contentZone.Children.Add(new ObjectEditorHost(ed, this.context));
            }

            // ContextCreated is raised only after every editor has been added, and it carries the
            // active provider, which may be the wrapper.
            OnContextCreated(this.context);

            // handle validation display...
            var issues = this.context.GetInvalidReasons() ?? new ValidationIssue[] { };
            SetGlobalIssues(this.context, issues);
        }

        public event EventHandler EditedContextGotDirty;
        void OnSomethingChangedInWrapperContext(object sender, EventArgs args)
        {
            // ObjectEditorExecuted also routes through here, so dirty notifications only fire when
            // the current context is a wrapper.
            if (sender is PassthroughContextProvider && sender == this.context)
            {
                OnEditedContextGotDirty();
            }
        }
        private void OnEditedContextGotDirty()
        {
            if (EditedContextGotDirty != null)
                EditedContextGotDirty(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Grabs issues from source and assigns to the panel. Can be called even when its not on the UI Thread, as it will delegate if necessary.
        /// </summary>
        private void SetGlobalIssues(IContextProvider provider, ValidationIssue[] issues)
        {
            // Off the UI thread, the call re-enters itself through the dispatcher with the same
            // arguments, and the else branch then runs on the UI thread.
            if (!SilverDispatcher.IsOnUIThread)
            {
                // Whatever operation we're doing needs to be done on the UI thread...
                // can't change these properties of a dependency object otherwise
                SilverDispatcher.Send<IContextProvider, ValidationIssue[]>(this.SetGlobalIssues, provider, issues);
            }
            else
            {
                lastGlobalIssues = issues;

                var paths = new List<string>();
                // Breadth-first walk over the node tree. Each queue entry pairs a node with the
                // names of its ancestors.
                var que = new Queue<Tuple<string[], ContextNode>>();
                foreach (var node in provider.GetRootNodes() ?? new ContextNode[] { })
                    que.Enqueue(new Tuple<string[],ContextNode>(new string[] {}, node));
                while (que.Count > 0)
                {
                    var node = que.Dequeue();
                    // The node's full path is its ancestors' names plus its own name.
                    var path = (node.Item1 ?? new string[]{})
                        .Concat(new string[] { node.Item2.Name })
                        .ToArray();
                    if (node.Item2 is ContextPropertyNode)
                    {
                        // Property nodes become backslash-joined paths. A category "General"
                        // holding property "Name" yields "General\Name".
                        paths.Add(string.Join("\\", path));
                    }
                    else if (node.Item2 is ContextCategoryNode)
                    {
                        // Only category nodes are expanded; their children are fetched by path and
                        // queued with that path as their ancestors.
                        foreach (var subNode in provider.GetChildrenNodes(path) ?? new ContextNode[] { })
                            que.Enqueue(new Tuple<string[], ContextNode>(path, subNode));
                    }
                }

                // Issues whose ReferenceProperty matches a property path in the tree are left out
                // of this list, along with null entries. What remains is issues not bound to any
                // displayed property.
                globalIssuesList.ItemsSource = (issues ?? new ValidationIssue[] { }).Where(v => v != null && !paths.Contains(v.ReferenceProperty));
            }
        }
        private void context_NodeChanged(IContextProvider sender, ContextProviderEventArgs args)
        {
            // Events from a provider that is no longer current are ignored.
            if (sender == null || sender != this.context) return;

            var issues = this.context.GetInvalidReasons() ?? new ValidationIssue[] { };
            SetGlobalIssues(this.context, issues);
        }

        private void context_AfterEditComplete(IContextProvider sender, ContextProviderEditCompleteEventArgs args)
        {
            // The dialog result is true only for an OK completion; any other completion type gives
            // false.
            this.dialogResult = new bool?(args.Result == EditCompleteType.OK);
            this.OnEditComplete();
            // Released with callEditComplete false because the edit has already completed; calling
            // EditComplete again is not needed.
            SilverDispatcher.Send(delegate
            {
                this.ReleaseCurrentContext(false);
            });
            if (this.parentWindow != null)
            {
                this.parentWindow.Close(dialogResult);
            }
        }

        #region Buttons and such
        public bool ShowOkCancelButtons
        {
            get
            {
                // The getter reads only panelButtons, while the setter shows or collapses three
                // elements together.
                return panelButtons.Visibility == Visibility.Visible;
            }
            set
            {
                // This value also decides whether an abandoned context is cancelled or completed
                // as OK in ReleaseCurrentContext.
                panelButtons.Visibility = bottomLine.Visibility = bottomArea.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        public event EventHandler EditComplete;
        private void OnEditComplete()
        {
            if (EditComplete != null)
                EditComplete(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stays null until an edit completes, either through context_AfterEditComplete or through
        /// a button pressed with no context.
        /// </summary>
        private bool? dialogResult;
        public bool? DialogResult
        {
            get { return dialogResult; }
        }

        // used to show the user their validation issues in the "OK" button
        private string BuildValidationIssuesMessage(ValidationIssue[] issues)
        {
            string StringIssues = "";
            foreach (ValidationIssue issue in issues)
            {
                // Only Break-level issues are listed. Two breaks "A" and "B" plus one warning give
                // "A", newline, "B", newline.
                if (issue.Level != BreakLevel.Break)
                    continue;
                StringIssues += issue.Reason + Environment.NewLine;
            }
            return StringIssues;
        }

        private void OnButtonSaveClick(object sender, RoutedEventArgs e)
        {
            // With no context there is nothing to commit, so the result is false and EditComplete
            // is raised directly.
            if (context == null)
            {
                dialogResult = false;
                OnEditComplete();
            }
            else
            {
                if ( TestValidationOnCommit )
                {
                    var issues = context.GetInvalidReasons();
                    if ( issues != null && issues.Length > 0 )
                    {
                        // Only Break-level issues block the commit. Issues at other levels are
                        // allowed through to EditComplete.
                        int breaks = issues.Count(x => x.Level == BreakLevel.Break);
                        
                        if (breaks > 0)
                        {
                            // The dialog title counts breaks, for example "2 validation break(s)",
                            // and the method returns without completing the edit.
                            MessageDialog.Show(string.Format("{0} validation break(s)", breaks), BuildValidationIssuesMessage(issues));
                            return;
                        }
                    }
                }
                // The result and the window closing come from context_AfterEditComplete if the
                // provider raises AfterEditComplete in response.
                context.EditComplete(EditCompleteType.OK);
            }
        }
        private void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            if (context == null)
            {
                dialogResult = false;
                OnEditComplete();
            }
            else
                context.EditComplete(EditCompleteType.Cancel);
        }

        internal void RemoveBorder() {
            // Hiding the buttons also makes ReleaseCurrentContext complete abandoned contexts as
            // OK rather than Cancel.
            this.ShowOkCancelButtons = false;
            this.contentZone.Margin = new Thickness(0);
            this.bgArea.Fill = new SolidColorBrush(Colors.Transparent);
        }

        public void EndEdit(bool commit)
        {
            // Calling code ends an edit the same way the buttons do, so a commit is still subject
            // to the validation check in OnButtonSaveClick.
            if (commit)
                OnButtonSaveClick(this, new RoutedEventArgs());
            else
                OnButtonCancelClick(this, new RoutedEventArgs());
        }

        #region IObjectEditor
        /// <summary>
        /// The next editor up in the chain consulted by HasProvidedObject and GetProvidedObject
        /// when a type is not registered on this editor.
        /// </summary>
        internal ContextEditor ParentContextEditor { get; set; }

        void Core.IObjectEditor.Initialize(ISilverContext context, IContextProvider provider, EditorInformation information)
        {
            // The context and information arguments are not used. The provider is loaded through
            // the builder path, and the buttons are shown because this editor is embedded as an
            // object editor.
            this.SetContextBuilder(new KnownContextBuilder(provider));
            this.ShowOkCancelButtons = true;
        }

        private TorveNor.Design.Properties.IContextProvider context = null;

        #endregion

        #region ISilverWindowAwareContent Members

        private ISilverWindow parentWindow;
        void ISilverWindowAwareContent.SetWindow(ISilverWindow window)
        {
            // Stored so context_AfterEditComplete can close the window with the dialog result.
            this.parentWindow = window;
        }

        #endregion

        #region ISilverWindowContent
        bool? ISilverWindowContent.CanMaximize
        {
            get { return null; }
        }

        bool? ISilverWindowContent.CanResize
        {
            get { return null; }
        }

        bool? ISilverWindowContent.CanMove
        {
            get { return null; }
        }

        bool? ISilverWindowContent.CanClose
        {
            get { return null; }
        }

        bool? ISilverWindowContent.AutoFocusContent
        {
            get { return true; }
        }

        string ISilverWindowContent.WindowTitle
        {
            get { return "Property Grid"; }
        }
        #endregion

        #region IPersistPopupSize Members
        private Size? defaultWindowSize = null;
        public Size? DefaultWindowSize
        {
            get
            {
                double Width = 0;
                double Height = 0;
                // Portal settings supply the size when they are available. A zero or missing value
                // falls back to 750 by 700.
                if (LocalServicesHelper.PortalSettingsService.PortalSettings != null)
                {
                    Width = Convert.ToDouble(LocalServicesHelper.PortalSettingsService.PortalSettings.DefaultEditorWidth);
                    Height = Convert.ToDouble(LocalServicesHelper.PortalSettingsService.PortalSettings.DefaultEditorHeight);
                }
                Width = Width == 0 ? 750 : Width;
                Height = Height == 0 ? 700 : Height;
                // A size set through the setter always wins over the computed default.
                return defaultWindowSize ?? new Size(Width, Height);
            }
            set
            {
                defaultWindowSize = value;
            }
        }
        #endregion

        #region IProviderContainer
        private Dictionary<Type, object> providedStuff = new Dictionary<Type, object>();
        public void AddProvidedObject<T>(T stuff)
        {
            // Entries are keyed by the static type argument, not the object's runtime type. Adding
            // the same T again replaces the earlier object.
            this.providedStuff[typeof(T)] = stuff;
        }

        public bool HasProvidedObject(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");

            // Returns true for a type registered here even if its stored value is null, and
            // otherwise asks each parent editor in turn.
            if (this.providedStuff.ContainsKey(type))
            {
                return true;
            }
            if (this.ParentContextEditor != null)
            {
                if (this.ParentContextEditor.HasProvidedObject(type))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetProvidedObject<T>()
        {
            // The cast uses the result of the Type-based lookup below, which returns null when no
            // editor in the chain has the type.
            return (T)GetProvidedObject(typeof(T));
        }

        public object GetProvidedObject(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");

            // A local entry is returned as stored, even when null, without consulting the parent.
            // The parent is only asked when the type has no local entry.
            if (this.providedStuff.ContainsKey(type))
            {
                return this.providedStuff[type];
            }
            if (ParentContextEditor != null)
            {
                object ret = this.ParentContextEditor.GetProvidedObject(type);
                if (ret != null)
                {
                    return ret;
                }
            }
            return null;
        }
        #endregion

        #region Object Editors


        internal void ObjectEditorExecuted(EditorInformation editorInformation)
        {
            // Treated like a change in the wrapper context, so EditedContextGotDirty fires only
            // when WrapContextProvider produced the current context.
            this.OnSomethingChangedInWrapperContext(this.context, EventArgs.Empty);
        }

        // When the first editor is created, we check if the Ok button has the keyboard focus and focus the new
        // editor if that's the case
        private bool firstEditorCreate = false;
        internal void EditorHostCreated(EditorHost editorHost)
        {
            // The flag is never reset, so only the first editor host ever created by this control,
            // across all contexts, can take focus here.
            if (firstEditorCreate)
                return;

            firstEditorCreate = true;

            // Focus moves to the new editor only if the save button holds keyboard focus at that
            // moment.
            if (btnSave == FocusManager.GetFocusedElement() && editorHost != null)
            {
                editorHost.FocusWhenLoaded();
            }
        }
        #endregion



        #region Window id and validation

        /// <summary>
        /// Set from the root node names in builder_ContextCreated, and left unchanged when a
        /// context has no roots.
        /// </summary>
        public string WindowId { get; private set; }

        public ValidationIssue[] GetCurrentValidationIssues()
        {
            // Returns the unfiltered issues, including those tied to properties, or an empty array
            // before any validation has run.
            return lastGlobalIssues ?? new ValidationIssue[] { };
        }

        #endregion
    }
}
