/*
 * Two tab-header placements; Top is the zero value and so the default for an unset field.
 */
using Welnotec.Designers.Forms.Containers;
namespace Welnotec.Designers.Forms.Containers
{
public enum TabHeadersPlacement
{
    Top,
    Left
}
}
