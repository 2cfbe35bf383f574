/*
 * An abstract subclass of ConfigurableButton that adds no members of its own.
 */
using TorveNor.Design.Properties;
using Welnotec.Components.Page.Components;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page.ActionButtons
{
	public abstract  class ActionButtonBase : ConfigurableButton
	{
	}
}
