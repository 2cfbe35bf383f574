using System;
using System.Windows;

namespace Decisions.Silverlight.UI {
	/// <summary>
	/// A rectangle relative to a particular point on the screen.
	/// </summary>
	public sealed class GlobalRectangle {

		// Source element for this point.
		private UIElement sourceElement;

		// Source point for this point.  This may be null if we are only using the element location.
		private Point? sourcePoint;

		// Source size for this point.  This may be null if we are only using the element size.
		private Size? sourceSize;

		// Element clipping against this rectangle.
		public GlobalRectangle Clip { get; set; }

		/// <summary>
		/// Fixed location and size, given in the coordinates of the source element.
		/// </summary>
		public GlobalRectangle(UIElement source, Point location, Size size ) {
			sourceElement = source;
			sourcePoint = location;
			sourceSize = size;
		}

		public GlobalRectangle(UIElement source, Rect rect)
			: this(source, new Point(rect.X, rect.Y), new Size(rect.Width, rect.Height)) {
		}

		/// <summary>
		/// Covers the whole source element; location and size are worked out from its render size
		/// each time GetRect is called.
		/// </summary>
		public GlobalRectangle(UIElement source) {
			sourceElement = source;
			sourcePoint = null;
			sourceSize = null;
		}

		/// <summary>
		/// Gets the source element that anchors this rectangle.
		/// </summary>
		public UIElement SourceElement {
			get {
				return sourceElement;
			}
		}


		/// <summary>
		/// Determines the rectangle on the target element that this rectangle points to.
		/// </summary>
		/// <param name="target">Target context.</param>
		/// <returns>Rectangle.</returns>
		public Rect GetRect(UIElement target) {
			try {
				Size sourceFullSize = sourceElement == null ? new Size( 0, 0 ) : sourceElement.RenderSize;
				Point location = (sourcePoint.HasValue ? (Point)sourcePoint : new Point( 0, 0 ));
				// Without a fixed size, the size runs from the location to the element's far edge
				// and is clamped at 0; for a 100x50 element and location (30,10) that gives 70x40.
				Size size = sourceSize.HasValue ? (Size)sourceSize : new Size( Math.Max( 0, sourceFullSize.Width - location.X ), Math.Max( 0, sourceFullSize.Height - location.Y ) );
				// Manually constrain this.
				Rect result = new Rect( sourceElement.TransformToVisual(target).Transform( location ), new Size( Math.Min( double.MaxValue, size.Width ), Math.Min( double.MaxValue, size.Height ) ) );
				// The clip rectangle is resolved against the same target, so the intersection
				// happens in a single coordinate space, and a clip can carry its own clip.
				if (Clip != null) {
					Rect clip = Clip.GetRect( target );
					// Intersect shrinks the rectangle to the overlapping region, or to 0 if the two rectangles do not overlap.
					result.Intersect( clip );
				}
				return result;
			}
			catch {
				// Any failure, including a null source element or an unrelated target, yields an
				// empty rectangle at the origin.
				return new Rect( 0, 0, 0, 0 );
			}
		}


	}
}
