/*
 * Declares a SilverPart subtype that adds no members of its own.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
    public class AssignmentsSilverPart: SilverPart
    {
    }
}
