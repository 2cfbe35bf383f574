using Decisions.Silverlight.UI.Controls.Layers;
using System;
using System.Windows;

namespace Decisions.Silverlight.UI.Dialogs
{
    /// <summary>
    /// Layout strategy for aligning dropdowns bottom the target control.
    /// </summary>    
    sealed class MessagePopupLayoutStrategy : ISilverLayerLayoutStrategy
    {
        #region Fields
        /// <summary>
        /// Set once by the constructor, which rejects null.
        /// </summary>
        UIElement target = null;
        #endregion

        #region .ctor
        /// <summary>
        /// Initiates a new instance of the class
        /// </summary>
        /// <param name="target">The parent control that will be used for layout of this popup.</param>
        public MessagePopupLayoutStrategy(UIElement target)
        {
            if (target == null) throw new ArgumentNullException("target");
            this.target = target;
        }
        #endregion

        #region ISilverLayerLayoutStrategy
        /// <summary>
        /// Part of the ISilverLayerLayoutStrategy implementation.
        /// </summary>
        /// <param name="content">The content control that is displayed in the layer.</param>
        /// <param name="finalSize">The total finalSize that was given to all arrange methods.</param>
        /// <returns>Returns the rect that was used for arrangement.</returns>
        public Rect ArrangeContent(FrameworkElement content, Size finalSize)
        {
            if (this.target == null)   //If no target was given then simply let the content fill the whole layer.
                return new Rect(0, 0, finalSize.Width, finalSize.Height);

            //Create a rect to start with that will be used for the arrangement of the content.
            Rect finalRect = new Rect(new Point(0, 0), content.DesiredSize);

            //Create the global rect of the target control.
            Rect targetRect = new GlobalRectangle(target).GetRect(null);

            //Determines which direction to show opening the dropdown.
            //If the default direction does not fit on screen the other direction is tried.
            bool atBottom = true;

            //Check if there is enough space to display below the target control.
            //If not then try placing the dropdown above the target control and see if there is room there.
            if (targetRect.Bottom + finalRect.Height > finalSize.Height)
            {
                // Flip above only when the room left above is not smaller than the room left
                // below, either of which may be negative. For example, with a layer 600 high, a
                // target from 500 to 520 and content 150 high, above leaves 350 and below leaves
                // -70, so the content goes above.
                atBottom = (targetRect.Top - finalRect.Height) < (finalSize.Height - targetRect.Bottom - finalRect.Height);
            }

            if (atBottom)
            {   //Arrange the dropdown underneath the target control.
                finalRect.Y = targetRect.Bottom;
            }
            else
            {   //Arrange the dropdown above the target control.                
                // Top edge of the content sits exactly on the target's top edge.
                finalRect.Y = targetRect.Top - finalRect.Height;
            }

            //First arrange dropdown to be horizontally center aligned with the target control.
            finalRect.X = targetRect.Left + (targetRect.Width / 2) - (finalRect.Width / 2);

            // The order of these three checks matters. Clamp left, then right, then center if the
            // content is wider than the layer.
            if (finalRect.X < 0)  //X position is off the screen, to left
                finalRect.X = 0;

            if (finalRect.X + finalRect.Width > finalSize.Width) //X position is off the screen, to the right
                finalRect.X = finalSize.Width - finalRect.Width;

            // Reached only when the content is wider than the layer. For example, with a layer
            // 1000 wide and content 1200 wide, the right clamp gives -200 and centering gives
            // -100, so both sides overflow equally.
            if (finalRect.X < 0) //No room for screen, so best just to center it on the screen.
                finalRect.X = (finalSize.Width - finalRect.Width) / 2;

            // The rectangle is in layer coordinates, because the target's rectangle was taken
            // relative to the root.
            content.Arrange(finalRect);

            //Return the rect that was used for the arrangment.
            return finalRect;
        }
        #endregion
    }
}
