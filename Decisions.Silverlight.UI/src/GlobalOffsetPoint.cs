using System.Windows;

namespace Decisions.Silverlight.UI {
	/// <summary>
	/// Implements a Global Point which can have the offset applied logically outside of the local coordinates for
	/// the point.  This allows splitting off a global point from a pointer event having its location in the proper scale
	/// in every possible context.
	/// </summary>
	public class GlobalOffsetPoint : GlobalPoint {

		public double OffsetX { get; set; }
		public double OffsetY { get; set; }

		public GlobalOffsetPoint(GlobalPoint point, double offsetX, double offsetY)
			: base( point.SourceElement, point.SourcePoint ) {
			OffsetX = offsetX;
			OffsetY = offsetY;
		}

		public GlobalPoint GetGlobalPoint() {
			return new GlobalPoint( SourceElement, new Point( SourcePoint.X + OffsetX, SourcePoint.Y + OffsetY ) );
		}

		/// <summary>
		/// The offset is added after mapping into the target, so it is applied in target units
		/// rather than being scaled with the source, unlike GetGlobalPoint.
		/// </summary>
		public override Point GetPoint(UIElement target) {
			var result = base.GetPoint(target);
			result.X += OffsetX;
			result.Y += OffsetY;
			return result;
		}
	}
}
