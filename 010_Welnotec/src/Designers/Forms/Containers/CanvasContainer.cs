using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welnotec.Editors.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Properties;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Info class that keeps track of child element metadata for canvas.
    /// </summary>
    public abstract class SilverContainerChildInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="child">The child object contained in the canvas 
        /// or null if there is no child in the specified cell.</param>
        public SilverContainerChildInfo(Object child)
        {
            // A null child is allowed and stands for an empty cell.
            Child = child;
            // Captured once here. It is not recomputed if Child is later replaced, so the two can
            // disagree.
            ChildType = child == null ? null : child.GetType();
        }

        /// <summary>
        /// Gets the type of the child object contained in the canvas 
        /// or null if there is no child in the specified cell.
        /// </summary>
        public Type ChildType { get; set; }

        /// <summary>
        /// Gets the child object contained in the canvas 
        /// or null if there is no child in the specified cell.
        /// </summary>
        public Object Child { get; set; }
    }

    /// <summary>
    /// Info class that keeps track of child element metadata for canvas.
    /// </summary>
    public sealed class SilverCanvasChildInfo : SilverContainerChildInfo
    {
        /// <summary>
        /// The absolute distance in pixels from the border of the canvas to the child.
        /// </summary>
        public double Left { get; private set; }

        /// <summary>
        /// The absolute distance in pixels from the top border of the canvas to the child.
        /// </summary>
        public double Top { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="child">The child object contained in the canvas 
        /// or null if there is no child in the specified cell.</param>
        /// <param name="left">The absolute distance in pixels from 
        /// the border of the canvas to the child.</param>
        /// <param name="top">The absolute distance in pixels from 
        /// the top border of the canvas to the child.</param>
        public SilverCanvasChildInfo(Object child, double left, double top)
            : base(child)
        {
            // Position is fixed at construction because the setters are private.
            Left = left;
            Top = top;
        }
    }
}
