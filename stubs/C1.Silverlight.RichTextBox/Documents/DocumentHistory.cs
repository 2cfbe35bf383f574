// Stand-in for ComponentOne's DocumentHistory and DocumentHistoryGroup: undo and redo of document changes, a group
// of changes being undone as one.
using System;
using System.Collections.Generic;

namespace C1.Silverlight.RichTextBox.Documents
{
	public class DocumentHistory
	{
		readonly Stack<string> undo = new Stack<string>();
		readonly Stack<string> redo = new Stack<string>();
		readonly Func<string> snapshot;
		readonly Action<string> restore;
		string current;
		string groupStart;
		int groupDepth;

		internal DocumentHistory(Func<string> snapshot, Action<string> restore)
		{
			this.snapshot = snapshot;
			this.restore = restore;
			current = snapshot();
		}

		public event EventHandler HistoryChanged;

		public bool CanUndo => undo.Count > 0;

		public bool CanRedo => redo.Count > 0;

		public void Undo()
		{
			if (!CanUndo) return;
			redo.Push(current);
			current = undo.Pop();
			restore(current);
			OnHistoryChanged();
		}

		public void Redo()
		{
			if (!CanRedo) return;
			undo.Push(current);
			current = redo.Pop();
			restore(current);
			OnHistoryChanged();
		}

		/// <summary>Records a change of the document (inside a group, only the group's end is recorded).</summary>
		internal void Record()
		{
			string now = snapshot();
			if (now == current) return;
			if (groupDepth == 0)
			{
				undo.Push(current);
				redo.Clear();
			}
			current = now;
			if (groupDepth == 0) OnHistoryChanged();
		}

		/// <summary>Forgets the history (a new document was loaded).</summary>
		internal void Reset()
		{
			undo.Clear();
			redo.Clear();
			current = snapshot();
			OnHistoryChanged();
		}

		internal void BeginGroup()
		{
			if (groupDepth++ == 0) groupStart = current;
		}

		internal void EndGroup()
		{
			if (--groupDepth > 0) return;
			if (groupStart != current)
			{
				undo.Push(groupStart);
				redo.Clear();
				OnHistoryChanged();
			}
		}

		void OnHistoryChanged()
		{
			if (HistoryChanged != null) HistoryChanged(this, EventArgs.Empty);
		}
	}

	public sealed class DocumentHistoryGroup : IDisposable
	{
		readonly DocumentHistory history;

		public DocumentHistoryGroup(DocumentHistory history)
		{
			this.history = history;
			history.BeginGroup();
		}

		public void Dispose()
		{
			history.EndGroup();
		}
	}
}
