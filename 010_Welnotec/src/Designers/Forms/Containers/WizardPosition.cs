/*
 * Four wizard positions; Right is declared first, so it is the zero value an unset field holds.
 */
using Welnotec.Designers.Forms.Containers;
namespace Welnotec.Designers.Forms.Containers
{
public enum WizardPosition
{
    Right,
    Top,
    Bottom,
    Left
}
}
