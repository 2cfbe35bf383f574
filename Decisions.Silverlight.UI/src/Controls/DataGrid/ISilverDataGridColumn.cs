namespace Decisions.Silverlight.UI.Controls.DataGrid
{

#region BEGIN File Header

    /*************************** Comments ******************************
     * Interface for a column in a data grid would be used to denote a filtering, sorting, or grouping key column
     *******************************************************************/

    #endregion
    public interface ISilverDataGridColumn
    {
        /// <summary>
        /// Each flag says whether users may group, sort or filter by this column.
        /// </summary>
        bool CanUserGroup { get; }
        bool CanUserSort { get; }
        bool CanUserFilter { get; }
    }
}
