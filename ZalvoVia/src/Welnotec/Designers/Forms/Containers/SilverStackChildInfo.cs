using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Forms;
using Welnotec.Designers.Forms.Containers.Internals;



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

        /// <summary>
        /// The child's width, minimum and maximum width as an element of a horizontal stack; a
        /// stack child has no index of its own (-1).
        /// </summary>
        public LayoutElement GetHorizontalCalcElement(LayoutElementType type)
        {
            var component = (SilverFormComponentBase)Child;
            return new LayoutElement(this, component.ComponentName, type, component.RequestedWidth, component.RequestedMinWidth, component.RequestedMaxWidth, -1);
        }

        /// <summary>The same for a vertical stack, with the child's heights.</summary>
        public LayoutElement GetVerticalCalcElement(LayoutElementType type)
        {
            var component = (SilverFormComponentBase)Child;
            return new LayoutElement(this, component.ComponentName, type, component.RequestedHeight, component.RequestedMinHeight, component.RequestedMaxHeight, -1);
        }
    }
}
