/*
 * Abstract ConfigurableButton subtype that adds no members; all its settings and element usages
 * come from ConfigurableButton.
 */
using Welnotec.Components.Page.Components;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design;

namespace Welnotec.Components.Page.ActionButtons
{
    public abstract class ActionButtonBase : ConfigurableButton
    {
      
    }
}
