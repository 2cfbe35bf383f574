/*
 * A SilverPart with no members of its own; its default view name is AccountInfoSilverPartView.
 */
using Decisions;

namespace Welnotec.Components.Page
{
    public class AccountInfoSilverPart : Decisions.Silverlight.UI.Controls.SilverPart
    { }
}
