/*
 * Describes a child placed in a container. The base class records the child object and its runtime
 * type, and the canvas subclass adds left and top offsets that are fixed at construction.
 */
using System;
using System.Windows;

namespace Welnotec.Designers.Forms.Containers
{
    public abstract class SilverContainerChildInfo
    {
        public SilverContainerChildInfo(object child)
        {
            this.Child = child;
            // A null child gives a null ChildType. The type is captured once here, so later
            // assigning Child does not update it.
            this.ChildType = child == null ? null : child.GetType();
        }

        public Type ChildType { get; set; }
        public object Child { get; set; }
    }

    public sealed class SilverCanvasChildInfo : SilverContainerChildInfo
    {
        public double Left { get; private set; }
        public double Top { get; private set; }

        public SilverCanvasChildInfo(object child, double left, double top) : base(child)
        {
            this.Left = left;
            this.Top = top;
        }
    }
}
