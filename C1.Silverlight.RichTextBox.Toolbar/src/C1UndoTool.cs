/*
 * An undo button whose enabled state follows the editor's DocumentHistory. Update moves its
 * HistoryChanged subscription to whichever history the current editor has, then enables the button
 * only when CanUndo is true. Every history change re-runs Update, and a click undoes through that
 * history.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
  public class C1UndoTool : C1ButtonTool, IUpdateableTool
  {
    /// <summary>
    /// The history currently subscribed to. Each Update compares it with the editor's history to
    /// detect a swapped history.
    /// </summary>
    private DocumentHistory _documentHistory;

    public C1UndoTool()
    {
      base.DefaultStyleKey = (typeof (C1UndoTool));
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_Undo);
      this.TrimRuns = false;
    }

    public void Update()
    {
      if (this.RichTextBox == null)
      {
        this._documentHistory.HistoryChanged -= new EventHandler(this.OnHistoryChanged);
      }
      else
      {
        if (this.RichTextBox.DocumentHistory != this._documentHistory)
        {
          if (this._documentHistory != null)
            this._documentHistory.HistoryChanged -= new EventHandler(this.OnHistoryChanged);
          this._documentHistory = this.RichTextBox.DocumentHistory;
          this._documentHistory.HistoryChanged += new EventHandler(this.OnHistoryChanged);
        }
        this.IsEnabled = this.RichTextBox.DocumentHistory.CanUndo;
      }
    }

    private void OnHistoryChanged(object sender, EventArgs e)
    {
      this.Update();
    }

    protected override void Do(C1TextRange range)
    {
      this.RichTextBox.DocumentHistory.Undo();
    }
  }
}
