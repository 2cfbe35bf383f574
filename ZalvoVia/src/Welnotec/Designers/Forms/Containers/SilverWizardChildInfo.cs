/*
 * Pairs a wizard panel child with its left and top offsets; the values are fixed at construction
 * because their setters are private.
 */
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverWizardChildInfo : SilverContainerChildInfo
    {
        public double Left { get; private set; }

        public double Top { get; private set; }

        public SilverWizardChildInfo(object child, double left, double top)
            : base(child)
        {
            Left = left;
            Top = top;
        }
    }
}
