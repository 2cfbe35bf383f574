/*
 * Event data that carries the names of the changed columns; the parameterless constructor leaves
 * ChangedColumns null until something assigns it.
 */
using System;
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public class ColumnsChangedEventArgs : EventArgs
    {
        public ColumnsChangedEventArgs() { }
        public ColumnsChangedEventArgs(IEnumerable<string> changedColumns)
        {
            ChangedColumns = changedColumns;
        }

        public IEnumerable<string> ChangedColumns { get; set; }
    }
}
