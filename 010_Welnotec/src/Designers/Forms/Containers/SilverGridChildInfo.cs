using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System;
using System.Windows;
using Welnotec.Editors.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Info class that keeps track of child element metadata for grid.
    /// </summary>
    public sealed class SilverGridChildInfo : SilverContainerChildInfo
    {
        /// <summary>
        /// The 0-based column number that the child is located in.
        /// </summary>
        public int Column { get; private set; }

        /// <summary>
        /// The number of columns that the child spans.
        /// </summary>
        public int ColumnSpan { get; private set; }

        /// <summary>
        /// The 0-based row number that the child is located in.
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// The number of rows that the child spans.
        /// </summary>
        public int RowSpan { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="child">The child object contained in the grid 
        /// or null if there is no child in the specified cell</param>
        /// <param name="column">The 0-based column number that the child is located in.</param>
        /// <param name="columnSpan">The number of columns that the child spans.</param>
        /// <param name="row">The 0-based row number that the child is located in.</param>
        /// <param name="rowSpan">The number of rows that the child spans.</param>
        public SilverGridChildInfo(Object child, int column, int columnSpan, int row, int rowSpan)
            : base(child)
        {
            // Row and column indexes are 0-based. The spans count cells and are stored without
            // checks.
            Column = column;
            ColumnSpan = columnSpan;
            Row = row;
            RowSpan = rowSpan;
        }
    }
}
