/*
 * Ways a matrix cell can be sized; three members carry display labels through Description.
 */
using System.ComponentModel;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public enum MatrixCellSizeMode
    {
        [Description("Auto Size")]
        Auto,
        Stretch,
        [Description("Use Specified Minimum")]
        UseMinimum,
        [Description("Use Specified Value")]
        UseValue
    }
}
