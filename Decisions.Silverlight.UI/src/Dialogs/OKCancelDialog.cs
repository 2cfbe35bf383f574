using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Decisions.Silverlight.UI.Controls;
using PopupControl = System.Windows.Controls.Primitives.Popup;

namespace Decisions.Silverlight.UI.Dialogs
{
    /// <summary>
    /// OK/Cancel dialog whose buttons, label and content live in an OKCancelPanel. The panel
    /// becomes the popup's child when the app runs inside a window host.
    /// </summary>
    public class OKCancelDialog : SilverChildWindow, IPersistPopupSize
    {
        public object DialogContent
        {
            get
            {
                return panel.DialogContent;
            }
            set
            {
                panel.DialogContent = value;
            }
        }

		public static OKCancelDialog SetupDialog(string title, string label, string OKButtonText, string CancelButtonText)
		{
			OKCancelDialog dialog = new OKCancelDialog
			{
				WindowTitle = title,
                OKButtonText = OKButtonText,
                CancelButtonText = CancelButtonText
			};

		    // A null, empty or whitespace-only label hides the label line rather than leaving a
		    // blank row.
		    dialog.panel.lbTitle.Visibility = String.IsNullOrWhiteSpace(label) ? Visibility.Collapsed : Visibility.Visible;
		    dialog.panel.lbTitle.Text = label;		

			return dialog;
		}

		/// <summary>
		/// Sets up the dialog with only a centered OK button; the label is shown when it isn't empty.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="label"></param>
		/// <returns></returns>
		public static OKCancelDialog SetupDialog(string title, string label)
		{
			OKCancelDialog d = new OKCancelDialog
			{
				WindowTitle = title
			};

			// This overload shows only the OK button, centered, with a 9-unit top margin.
			d.panel.CancelButton.Visibility = Visibility.Collapsed;
			d.panel.OKButton.HorizontalAlignment = HorizontalAlignment.Center;

			Thickness t = new Thickness(0.0, 9.0, 0.0, 0.0); 
			d.panel.OKButton.Margin = t; 

            d.panel.lbTitle.Visibility = String.IsNullOrWhiteSpace(label) ? Visibility.Collapsed : Visibility.Visible; 
		    d.panel.lbTitle.Text = label;

			return d;
		}

		/// <summary>
		/// Sets up the dialog using the default Ok button text
		/// </summary>
		/// <param name="title"></param>
		/// <param name="label"></param>
		/// <param name="editor"></param>
		/// <param name="windowId"></param>
		public void SetupDialog(string title, string label, FrameworkElement editor, string windowId)
		{
			SetupDialog(title, label, "OK", editor, windowId, Size.Empty);
		}

		/// <summary>
		/// Sets up dialog without a window id/position persistency
		/// </summary>
		/// <param name="title"></param>
		/// <param name="label"></param>
		/// <param name="editor"></param>
		public void SetupDialog(string title, string label, FrameworkElement editor)
		{
			SetupDialog(title, label, "OK", editor, null, Size.Empty);
		}


		/// <summary>
		/// Sets up dialog without a window id/position persistency or a custom default size
		/// </summary>
		/// <param name="title"></param>
		/// <param name="label"></param>
		/// <param name="OKButtonText"></param>
		/// <param name="editor"></param>
		public void SetupDialog(string title, string label, string OKButtonText, FrameworkElement editor)
		{
			SetupDialog(title, label, OKButtonText, editor, null, Size.Empty);
		}

		/// <summary>
		/// Configures the dialog for use. Must be called before the use of the dialog.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="label"></param>
		/// <param name="editor"></param>
        /// <param name="windowId"></param>
        /// <param name="defaultSize"></param>
        public void SetupDialog(string title, string label, FrameworkElement editor, string windowId, Size defaultSize)
        {
			SetupDialog(title, label, "OK", editor, windowId, defaultSize);
        }

		/// <summary>
		/// Configures the dialog for use. Must be called before the use of the dialog.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="label"></param>
		/// <param name="OKButtonText"></param>
		/// <param name="editor"></param>
        /// <param name="windowId"></param>
        public void SetupDialog(string title, string label, string OKButtonText, FrameworkElement editor, string windowId)
        {
            SetupDialog(title, label, OKButtonText, editor, windowId, Size.Empty);
        }

		/// <summary>
		/// Configures the dialog for use. Must be called before the use of the dialog.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="label"></param>
		/// <param name="OKButtonText"></param>
		/// <param name="editor"></param>
		/// <param name="windowId"></param>
		/// <param name="defaultSize"></param>
		public void SetupDialog(string title, string label, string OKButtonText, FrameworkElement editor, string windowId, Size defaultSize)
        {
            // Size.Empty means no default size was given, so any size already set stays as it is.
            if (defaultSize != Size.Empty)
            {
                DefaultWindowSize = defaultSize;
            }
            this.windowId = windowId;
            WindowTitle = title;
            panel.lbTitle.Visibility = String.IsNullOrWhiteSpace(label) ? Visibility.Collapsed : Visibility.Visible; 
            panel.lbTitle.Text = label;
            this.OKButtonText = OKButtonText;
            DialogContent = editor;
			// The style is applied after the editor is placed, so it is applied to content that is
			// already in the panel.
			Themes.ThemeHelper.ApplyDefaultThemeStyle(editor);
        }

        #region .ctor

        public OKCancelDialog()
        {
            panel = new OKCancelPanel {Window = this};
            // Uses the base window's default style instead of looking one up for OKCancelDialog.
            DefaultStyleKey = typeof(Controls.SilverChildWindow);

            Loaded += OnLoaded;
        }

        
        
        #endregion

        #region Private Methods
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself so focus is set only on the first load, not each time the dialog is
            // reloaded.
            Loaded -= OnLoaded;

            // Focus goes to the content when it is a Control; any other content, or none, leaves
            // focus on the OK button.
            if (DialogContent is Control)
            {
                (DialogContent as Control).Focus();
            }
            else
            {
				// focus on the OK button which is default
                panel.OKButton.Focus();            
            }
        }
        #endregion

        #region Properties
        public string OKButtonText
        {
            get { return panel.OKButton.Content as string; }
            set { panel.OKButton.Content = value; }
        }

        public string CancelButtonText
        {
            get { return panel.CancelButton.Content as string; }
            set { panel.CancelButton.Content = value; }
        }
        #endregion

        #region Public Methods

        public virtual bool IsAccepted()
        {
            return true;
        }

        public override void Show()
        {
            // Under a window host the panel is shown in a plain popup instead of the child window.
            // Content is cleared first, because an element can have only one parent.
            if (WinHostHelper.IsAppHostedFromWinHost)
            {
                panel.Window.Content = null;               
                p = new PopupControl()
                {
                    Child = panel,
                    IsOpen = true
                };
            }
            else
            {
                base.Show();
            }
        }

        #endregion
        #region Private Fields
        /// <summary>
        /// Contains all if the elements that makes up the OK/Cancel dialog.
        /// </summary>
        private readonly OKCancelPanel panel;
        private PopupControl p;

        protected string windowId = null;

        #endregion

        public string WindowId
        {
            get
            {
                return windowId;
            }
        }

        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Every key release not already handled is marked handled here, not only Ctrl+Enter
            // and Escape.
            if (!e.Handled)
            {
                // Ctrl+Enter accepts and Escape cancels, both going through the panel as the
                // buttons do. Enter alone does nothing, which leaves it free for multi-line
                // editors.
                if ((Keyboard.Modifiers & (ModifierKeys.Control)) > 0 && e.Key == System.Windows.Input.Key.Enter)
                {
                    DialogConfirmed();
                }
                else if (e.Key == System.Windows.Input.Key.Escape)
                {
                    DialogCanceled();
                }

                e.Handled = true;
            }
        }

        protected void DialogConfirmed()
        {
            panel.AcceptDialog();
        }

        protected void DialogCanceled()
        {
            panel.CancelDialog();
        }

        public bool IsOkButtonEnabled
        {
            get { return panel.OKButton.IsEnabled; }
            set { panel.OKButton.IsEnabled = value; }
        }
    }
}
