using System;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to insert a hyperlink.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.It can be used like ToolbarButton.
	/// </summary>
	public class C1InsertHyperlinkTool : C1ButtonTool
	{
		/// <summary>
		/// Represents InsertHyperlinkTool.
		/// </summary>
		public C1InsertHyperlinkTool()
		{
			DefaultStyleKey = typeof(C1InsertHyperlinkTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertHyperlink);
		}

		protected override void OnClick()
		{
			if (RichTextBox == null) return;
			// The dialog opens with the currently selected text already filled in.
			var dialog = new C1HyperlinkDialog { Text = RichTextBox.Selection.Text };
			var window = CreateWindow(dialog, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertHyperlink);

			dialog.Completed += (sender, args) =>
			{
				window.Close();
				// If either the text or the address is empty, the dialog is closed and nothing is
				// inserted.
				if (string.IsNullOrEmpty(dialog.Text) || string.IsNullOrEmpty(dialog.Url)) return;
				Uri uri;
				try
				{
					uri = new Uri(dialog.Url, UriKind.Absolute);
				}
				catch (UriFormatException)
				{
					try
					{
						uri = new Uri("http://" + dialog.Url, UriKind.Absolute);
					}
					catch (UriFormatException)
					{
						C1MessageBox.Show(string.Format(C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertHyperlink_InvalidURL, dialog.Url), C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertHyperlink, C1MessageBoxIcon.Warning);
						return;
					}
				}
				// Every edit made here is grouped, so a single undo step removes the whole link.
				using (new DocumentHistoryGroup(RichTextBox.DocumentHistory))
				{
					// If the user changed the text, the selection is replaced by a new run that
					// holds the link; otherwise the existing text is turned into a link in place.
					if (RichTextBox.Selection.Text != dialog.Text)
					{
						RichTextBox.Selection.Delete();
						var run = new C1Run { Text = dialog.Text };
						RichTextBox.Selection.Start.InsertInline(run);
						run.ContentRange.MakeHyperlink(uri);
						RichTextBox.Selection = run.ContentRange;
					}
					else
					{
						RichTextBox.Selection.MakeHyperlink(uri);
					}
				}
			};

			window.ShowModal();
			// This line runs right after ShowModal returns, so focus may go back to the editor
			// before the dialog has been completed.
			RichTextBox.Focus();
		}

		/// <summary>
		/// The hyperlink is inserted from the dialog opened on click.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
		}
	}
}
