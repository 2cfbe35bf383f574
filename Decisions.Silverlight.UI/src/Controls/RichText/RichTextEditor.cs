/*
 * Wraps a rich text box with a toolbar, a spell checker and HTML loading. Content goes in through
 * XmlText, which passes HTML to the overridable SetHtml. It comes out as HTML from XmlText or
 * GetPortableText, or as plain text from PlainText. EditMode and ToolbarDisplayMode are dependency
 * properties whose change callbacks reload the content and rebuild the toolbar. The link and image
 * buttons open a property editor window on a new element and insert it at the caret when the edit
 * is confirmed, with IgnoreLostFocus raised while that window is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox;
using C1.Silverlight.RichTextBox.Documents;
using C1.Silverlight.SpellChecker;
using Decisions.Silverlight.UI.Controls.RichText.Internal;
using C1.Silverlight;
using System.Text.RegularExpressions;

namespace Decisions.Silverlight.UI.Controls.RichText
{
    public partial class RichTextEditor : ContentControl
    {
        #region EditMode

        public EditMode EditMode
        {
            get { return (EditMode) GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }

        public static readonly DependencyProperty EditModeProperty
            = DependencyProperty.Register("EditMode", typeof (EditMode), typeof (RichTextEditor), new PropertyMetadata(OnEditModeChanged));

        static void OnEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextEditor editor = d as RichTextEditor;
            // Refresh runs only on a real change; assigning the same mode does nothing.
            if (editor != null && e.OldValue != e.NewValue)
                editor.Refresh();
        }
        #endregion

        #region ToolbarDisplayMode
        public ToolbarDisplayMode ToolbarDisplayMode
        {
            get { return (ToolbarDisplayMode)GetValue(ToolbarDisplayModeProperty); }
            set { SetValue(ToolbarDisplayModeProperty, value); }
        }

        public static readonly DependencyProperty ToolbarDisplayModeProperty = DependencyProperty.Register(
            "ToolbarDisplayMode",
            typeof(ToolbarDisplayMode),
            typeof(RichTextEditor),
            new PropertyMetadata(OnToolbarDisplayModeChanged));

        static void OnToolbarDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextEditor editor = d as RichTextEditor;
            if (editor != null && e.OldValue != e.NewValue)
            {
                editor.UpdateToolbarStyle();
            }
        }
        #endregion

        public event EventHandler TextChanged;

        public RichTextEditor()
        {
            InitializeComponent();
            this.rte.ClipboardMode = ClipboardMode.RichText;
            this.rte.SpellChecker = new C1SpellChecker();
            // OnTextChanged re-raises the inner box's changes as this control's TextChanged,
            // passing EventArgs.Empty.
            this.rte.TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Refresh sets this around an HTML reload, and subclasses may set it around their own
        /// document changes.
        /// </summary>
        public bool IsParsing { get; protected set; }

        protected virtual void SetHtml(string html)
        {
            // replace #00xxxxxx with #xxxxxx due to c1 bug
            if (!string.IsNullOrEmpty(html))
            {
                // Any eight-digit hex colour loses its first two digits, not only those starting
                // with 00: #FF336699 becomes #336699. Null or empty html skips the replace and is
                // assigned as is.
                html = Regex.Replace(
                    html,
                    "#([A-Fa-f0-9]{8})",
                    (Match match) => { return "#" + match.Value.Substring(3); });
            }

            this.rte.Html = html;
        }

        public string XmlText
        {
            get { return this.rte.Html; }
            set { this.SetHtml(value); }
        }

        public string GetPortableText()
        {
            // Unlike XmlText, which reads rte.Html, this asks for the HTML with the Inline
            // encoding.
            return rte.GetHtml(HtmlEncoding.Inline);
        }

        void Refresh()
        {
            // In Text mode the current HTML markup itself is put into the box as plain text; in
            // Html mode the same markup is parsed again.
            if (this.EditMode == EditMode.Text)
            {
                this.rte.Text = this.XmlText;
            }
            else if (this.EditMode == EditMode.Html)
            {
                // The finally block clears IsParsing even if SetHtml throws, so the flag cannot
                // stay set.
                try
                {
                    this.IsParsing = true;
                    this.SetHtml(this.XmlText);
                }
                finally
                {
                    this.IsParsing = false;
                }
            }
        }

        #region Toolbar

        void UpdateToolbarStyle()
        {
            // The toolbar is hidden and its template dropped first, so ToolbarDisplayMode.None
            // leaves it hidden with no template.
            richToolbar.Visibility = Visibility.Collapsed;
            richToolbar.Template = null;
            // set the toolbar based on selection
            if (ToolbarDisplayMode != ToolbarDisplayMode.None)
            {
                string skinKey = ToolbarDisplayMode == ToolbarDisplayMode.Simple
                    ? "SmallRichTextBoxToolbar"
                    : "FullRichTextBoxToolbar";
                Decisions.Silverlight.UI.Themes.ThemeManager.SetTemplateKey(this.richToolbar, skinKey);
                // Even with a template applied, the toolbar stays hidden while AllowFormatting is
                // false.
                richToolbar.Visibility = this.allowFormatting ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        bool allowFormatting = true;
        public bool AllowFormatting
        {
            get { return allowFormatting; }
            set
            {
                if (allowFormatting == value)
                    return;
                allowFormatting = value;
                // Visibility follows the flag directly here, without looking at
                // ToolbarDisplayMode.
                richToolbar.Visibility = allowFormatting ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsReadOnly
        {
            get { return this.rte.IsReadOnly; }
            set { this.rte.IsReadOnly = value; }
        }

        public bool AllowWrapping
        {
            get { return rte.TextWrapping == TextWrapping.Wrap; }
            set { rte.TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap; }
        }

        public string PlainText
        {
            get { return this.rte.Text; }
            set { this.rte.Text = value; }
        }
        #endregion

        /// <summary>
        /// True only while an insert window opened by the link or image button is showing;
        /// OnInsertItemEditorEditComplete clears it.
        /// </summary>
        bool ignoreLostFocus = false;
        /// <summary>
        /// Returns true to indicate that the owning layer should not close if it has
        /// focus lost. Intended to be used when a child layers steals focus from the layer.
        /// </summary>
        public bool IgnoreLostFocus { get { return ignoreLostFocus; } }

        void OnTextChanged(object sender, C1.Silverlight.RichTextBox.C1TextChangedEventArgs e)
        {
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        #region Inserting Formatted Elements
        protected virtual void OnInsertLinkButtonClick(object sender, RoutedEventArgs e)
        {
            // The editor works on a sample link element from RichUIElementFactory held in Tag,
            // with its properties exposed through a reflection-based context; the edited Tag is
            // what gets inserted on completion.
            var editor = new PropertyGrid.ContextEditor()
            {
                EditorType = TorveNor.ServiceLayer.Actions.Common.PropertyEditorType.Final,
                Tag = RichUIElementFactory.CreateLink("google it!", "http://www.google.com"),
            };
            editor.SetContextBuilder(new PropertyGrid.KnownContextBuilder(new TorveNor.Design.Properties.ReflectionContextProvider(editor.Tag)));
            editor.EditComplete += OnInsertItemEditorEditComplete;
            // ignoreLostFocus becomes true only if ShowInWindow returned a window.
            ignoreLostFocus = (null != Decisions.Silverlight.UI.Controls.Layers.Extenders.ShowInWindow(editor, "Create Link"));
        }
        protected virtual void OnInsertImageButtonClick(object sender, RoutedEventArgs e)
        {
            // Same flow as the link button, seeded with the themed LogoImage at 85 by 22.
            var editor = new PropertyGrid.ContextEditor() 
            { 
                EditorType = TorveNor.ServiceLayer.Actions.Common.PropertyEditorType.Final,
                Tag = RichUIElementFactory.CreateImage(Themes.ThemeManager.Instance.GetThemedImageByKey("LogoImage"), 85, 22),
            };
            editor.SetContextBuilder(new PropertyGrid.KnownContextBuilder(new TorveNor.Design.Properties.ReflectionContextProvider(editor.Tag)));
            editor.EditComplete += OnInsertItemEditorEditComplete;
            ignoreLostFocus = (null != Decisions.Silverlight.UI.Controls.Layers.Extenders.ShowInWindow(editor, "Create Image"));
        }
        void OnInsertItemEditorEditComplete(object sender, EventArgs e)
        {
            PropertyGrid.ContextEditor editor = sender as PropertyGrid.ContextEditor;
            // The handler detaches itself, so each editor triggers at most one insertion.
            if (editor != null) editor.EditComplete -= OnInsertItemEditorEditComplete;
            ignoreLostFocus = false;
            // Only a confirmed dialog (DialogResult true) whose Tag is a UIElement inserts
            // anything; a cancel still clears the flag and refocuses the box.
            if (editor != null && editor.DialogResult == true && editor.Tag is UIElement)
            {
                var container = new C1InlineUIContainer();
                container.Content = (UIElement)editor.Tag;
                // Elements that implement IRichUIElement are told which container now holds them.
                if (editor.Tag is IRichUIElement) ((IRichUIElement)editor.Tag).SetDesignContainer(container);
                // The insertion at the selection start is recorded as one undo step.
                using (new DocumentHistoryGroup(this.rte.DocumentHistory))
                {
                    this.rte.Selection.Start.InsertInline(container);
                }
            }
            this.rte.Focus();
        }
        #endregion

        protected void SetSelectionProperty(Action<C1.Silverlight.RichTextBox.Documents.C1TextRange> setterAction)
        {
            // A null action does nothing and leaves focus unchanged.
            if (setterAction == null)
                return;
            using(new C1.Silverlight.RichTextBox.Documents.DocumentHistoryGroup( rte.DocumentHistory ))
            {
                // The action runs on each edit range of the selection inside one history group, so
                // all the changes undo together.
                foreach (var range in rte.Selection.EditRanges)
                {
                    setterAction(range);
                }
                rte.Focus();
            }
        }

        public void ClearText()
        {
            // Clearing goes through both setters, so the box ends empty in either mode; the empty
            // string skips SetHtml's colour rewrite.
            PlainText = string.Empty;
            XmlText = string.Empty;
        }
    }

}
