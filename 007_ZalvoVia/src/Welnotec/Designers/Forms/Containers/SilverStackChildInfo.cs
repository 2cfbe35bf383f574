using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Forms;



namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Child info for stack panels; it adds nothing to the base info.
    /// </summary>
    public sealed class SilverStackChildInfo : SilverContainerChildInfo
    {
        public SilverStackChildInfo(object child)
            : base(child)
        {

        }
    }
}
