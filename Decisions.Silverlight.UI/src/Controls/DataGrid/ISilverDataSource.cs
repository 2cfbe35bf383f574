using System;
using Decisions.Silverlight.UI.Controls.DataGrid;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{

#region BEGIN File Header

    /*************************** Comments ******************************
     * Interface to be implemented by classes that represent a connection
     * to a data source.
     *******************************************************************/

    #endregion
    public interface ISilverDataSource
    {
        /// <summary>
        /// Whether grid rows from this source are edited in place.
        /// </summary>
        bool InlineEdit { get; set; }
        /// <summary>
        /// Raised when an item in the grid is selected.
        /// </summary>
        event EventHandler<SilverDataGridSelectionEventArgs> ItemSelected;
    }
}
