/*
 * Five preview display modes with no attributes; Inline, as the zero value, is what an unset field
 * holds.
 */
using Welnotec.Designers.Forms.Containers;
namespace Welnotec.Controls.ReportDesigner
{
public enum PreviewDisplayMode
{
    Inline,
    Outside,
    Tooltip,
    None,
    RightSide
}
}
