#region BEGIN File Header

/*************************** Comments ******************************
 * Enum clearly defining the options for how to size a given cell in a matrix (either rows or columns)
 *******************************************************************/

#endregion

using System;
using System.ComponentModel;
using Decisions.Silverlight.UI.Controls.Matrix;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    /// <summary>
    /// How a matrix row or column is sized. The Description text is the label shown to users, and
    /// Stretch has none.
    /// </summary>
    public enum MatrixCellSizeMode
    {
        [Description("Auto Size")]
        Auto,
        Stretch,
        [Description("Use Minimum")]
        UseMinimum,
        [Description("Use Specified Value")]
        UseValue
    }
}
