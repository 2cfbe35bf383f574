/*
 * Command that asks a header's owning matrix to toggle that header between collapsed and expanded.
 * It can execute only when it was given a header that has an Owner.
 */
using System;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class ToggleCollapseExppandCommand : ICommand
    {
        private HeaderInfo header; 

        public ToggleCollapseExppandCommand(HeaderInfo header)
        {
            this.header = header;
        }

        /// <summary>
        /// Owner is read at query time, so assigning it after the command is created is enough to
        /// enable the command.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return header != null && header.Owner != null;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            this.header.Owner.ToggleHeader(this.header);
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
