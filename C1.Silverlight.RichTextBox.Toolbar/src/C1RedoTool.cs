using System.Windows;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool button to Redo. This tool update its value depending on the selected text.
	/// It can be useful in enterprise scenarios to create data entry forms without coding.It can be used like ToolbarButton.
	/// </summary>
	public class C1RedoTool : C1ButtonTool, IUpdateableTool
	{
		/// <summary>
		/// Remembers which history the handler is attached to, so it can be removed when the editor
		/// or its history changes.
		/// </summary>
		private DocumentHistory _documentHistory;

		/// <summary>
		/// Represents C1RedoTool.
		/// </summary>
		public C1RedoTool()
		{
			DefaultStyleKey = typeof(C1RedoTool);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_Redo);
			TrimRuns = false;
		}

		/// <summary>
		/// Refresh IsEnabled status property.
		/// </summary>
		public void Update()
		{
			if (RichTextBox == null)
			{
				// The handler is removed when there is no editor, but the field keeps the old
				// history.
				if (_documentHistory != null) _documentHistory.HistoryChanged -= OnHistoryChanged;
				return;
			}
			// The handler is moved when the editor's history object changes, so the tool always
			// listens to only one history.
			if (RichTextBox.DocumentHistory != _documentHistory)
			{
				if (_documentHistory != null) _documentHistory.HistoryChanged -= OnHistoryChanged;
				_documentHistory = RichTextBox.DocumentHistory;
				_documentHistory.HistoryChanged += OnHistoryChanged;
			}
			IsEnabled = RichTextBox.DocumentHistory.CanRedo;
		}

		private void OnHistoryChanged(object sender, System.EventArgs e)
		{
			Update();
		}

		/// <summary>
		/// Redo in document history.
		/// </summary>
		protected override void Do(C1TextRange range)
		{
			RichTextBox.DocumentHistory.Redo();
		}
	}
}
