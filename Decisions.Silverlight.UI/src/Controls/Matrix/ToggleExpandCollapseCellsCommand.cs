/*
 * Command that asks a header's owning matrix info to expand or collapse the cells under that
 * header.
 */
using System;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class ToggleExpandCollapseCellsCommand : ICommand
    {
        private HeaderInfo header;

        public ToggleExpandCollapseCellsCommand(HeaderInfo header)
        {
            this.header = header;
        }

        public bool CanExecute(object parameter)
        {
            return this.header != null && this.header.Owner != null;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // Does not recheck the header or its owner, so it relies on callers honouring
            // CanExecute; with a null owner it throws.
            header.Owner.ToggleCells(header);
        }

        private void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, new EventArgs());
            }
        }
    }
}
