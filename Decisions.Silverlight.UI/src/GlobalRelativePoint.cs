using System.Windows;

namespace Decisions.Silverlight.UI {
	/// <summary>
	/// A Global Point which specifies a relative position within a rectangle, and which can also be offset from that
	/// point in any direction, either left from the left edge, right from the right edge, below the top, or above the bottom.
	/// </summary>
	public sealed class GlobalRelativePoint : GlobalPoint {
		public GlobalRectangle Rectangle { get; private set; }
		public double OffsetLeft { get; set; }
		public double OffsetTop { get; set; }
		public double OffsetBottom { get; set; }
		public double OffsetRight { get; set; }

		/// <summary>
		/// The base point is left at (0,0) and never used for mapping, because every lookup goes
		/// through the rectangle.
		/// </summary>
		public GlobalRelativePoint(GlobalRectangle targetArea, double offsetLeft, double offsetTop, double offsetRight, double offsetBottom)
			: base( targetArea.SourceElement, new Point( 0, 0 ) ) {
			Rectangle = targetArea;
			OffsetLeft = offsetLeft; OffsetRight = offsetRight;
			OffsetBottom = offsetBottom; OffsetTop = offsetTop;
		}

		/// <summary>
		/// Creates an offset point within an element, with offsets in each direction from the respective edge or
		/// from the center if the offset is NaN.
		/// </summary>
		/// <param name="target">Target element that should contain the point.</param>
		/// <param name="offsetLeft">Offset from left edge, or NaN to use the offset from right edge if it is specified (otherwise the middle X).</param>
		/// <param name="offsetTop">Offset from top edge, or NaN to use the offset from bottom edge if it is specified (otherwise the middle Y).</param>
		/// <param name="offsetRight">Offset from right edge, or NaN.</param>
		/// <param name="offsetBottom">Offset from bottom edge, or NaN.</param>
		/// <returns>Created global relative point.</returns>
		public static GlobalRelativePoint Create(UIElement target, double offsetLeft, double offsetTop, double offsetRight, double offsetBottom) {
			return new GlobalRelativePoint( new GlobalRectangle( target ), offsetLeft, offsetTop, offsetRight, offsetBottom );
		}

		/// <summary>
		/// Creates an offset point within an element, with offsets for horizontal/vertical directions from one side or the other
		/// based on alignment.
		/// </summary>
		/// <param name="target">Target element that should contain the point.</param>
		/// <param name="hAlign">Alignment direction for X coordinate, or center for the middle.</param>
		/// <param name="vAlign">Alignment direction for Y coordinate, or center for the middle.</param>
		/// <returns>Created global relative point.</returns>
		public static GlobalRelativePoint Create(UIElement target, HorizontalAlignment hAlign, VerticalAlignment vAlign) {
			// Alignments other than Left, Right, Top or Bottom, such as Center or Stretch, leave
			// both offsets NaN on that axis, which places the point at the middle.
			return Create( target, 
				hAlign == HorizontalAlignment.Left ? 0 : double.NaN,
				vAlign == VerticalAlignment.Top ? 0 : double.NaN,
				hAlign == HorizontalAlignment.Right ? 0 : double.NaN,
				vAlign == VerticalAlignment.Bottom ? 0 : double.NaN );
		}

		/// <summary>
		/// Determines the point this global point refers to.
		/// </summary>
		/// <returns>The global point.</returns>
		public GlobalPoint GetPoint() {
			// Determine source element info.
			UIElement ss = Rectangle.SourceElement;
			// The bounds are measured in the rectangle's own source element, so the resulting
			// point is local to that element.
			Rect sizeBounds = Rectangle.GetRect( ss );
			double x;
			// Left takes priority over Right. A right offset is added to the right edge, so
			// negative values move inward; with Left=0 and Right=200, OffsetRight=-10 gives x=190.
			if( !double.IsNaN( OffsetLeft ) )
				x = sizeBounds.Left + OffsetLeft;
			else if( !double.IsNaN(OffsetRight))
				x = sizeBounds.Right + OffsetRight;
			else
				x = (sizeBounds.Left + sizeBounds.Right) / 2;
			double y;
			if( !double.IsNaN( OffsetTop ) )
				y = sizeBounds.Top + OffsetTop;
			else if( !double.IsNaN(OffsetBottom))
				y = sizeBounds.Bottom + OffsetBottom;
			else
				y = (sizeBounds.Top + sizeBounds.Bottom) / 2;

			return new GlobalPoint( ss, new Point( x, y ) );
		}

		/// <summary>
		/// The point is recomputed on every call, so it follows later size or layout changes in the
		/// element.
		/// </summary>
		public override Point GetPoint(UIElement target) {
			return GetPoint().GetPoint( target );
		}
	}
}
