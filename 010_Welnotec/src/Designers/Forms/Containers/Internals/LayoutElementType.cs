/*
 * Three layout element kinds; Fixed is the zero value and so the default of an unset field.
 */
using Welnotec.Designers.Forms.Containers.Internals;
namespace Welnotec.Designers.Forms.Containers.Internals
{
public enum LayoutElementType
{
    Fixed,
    Grow,
    Resize
}
}
