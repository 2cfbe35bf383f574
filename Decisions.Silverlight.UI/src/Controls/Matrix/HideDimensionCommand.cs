/*
 * Command that asks a header's owning matrix to hide that header's dimension. It can execute only
 * when it was given a header that has an Owner.
 */
using System;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class HideDimensionCommand : ICommand
    {
        private HeaderInfo header;

        public HideDimensionCommand(HeaderInfo header)
        {
            this.header = header;
        }

        /// <summary>
        /// Owner is read at query time, so assigning it after the command is created is enough to
        /// enable the command.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return this.header != null && this.header.Owner != null;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            this.header.Owner.HideDimension(this.header);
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
