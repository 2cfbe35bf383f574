/*
 * Three fill modes for a stack container; Scroll is the zero value, so an unset field defaults to
 * it.
 */
using Welnotec.Designers.Forms.Containers;
namespace Welnotec.Designers.Forms.Containers
{
public enum SilverStackFillMode
{
    Scroll,
    ExpandChildrenThenScroll,
    FitChildren
}
}
