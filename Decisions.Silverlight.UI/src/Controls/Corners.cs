using System;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>Which corners of a menu or title are rounded.</summary>
    [Flags]
    public enum Corners
    {
        None = 0,
        UseTopLeft = 1,
        UseTopRight = 2,
        UseBottomLeft = 4,
        UseBottomRight = 8,
        All = UseTopLeft | UseTopRight | UseBottomLeft | UseBottomRight
    }
}
