/*
 * Adds nothing to SilverPart; its constructor is empty.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
	public class AccountInfoSilverPart : SilverPart
	{
		public AccountInfoSilverPart()
		{
		}
	}
}
