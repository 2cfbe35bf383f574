/*
 * Keeps a position together with the element whose coordinate space it was measured in, so it can
 * be converted into any other element's coordinates on demand through the visual transform between
 * the two. Mouse events convert to it implicitly, and equality compares two points after mapping
 * both into the root visual's space.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Decisions.Silverlight.UI {
	public class GlobalPoint {

		public UIElement SourceElement { get; private set; }
		public Point SourcePoint { get; protected set; }

		public GlobalPoint(UIElement source, Point location) {
			SourceElement = source;
			SourcePoint = location;
		}

		/// <summary>
		/// Falls back to the root visual when the event has no source element, and to the element's
		/// origin when reading the position throws.
		/// </summary>
		public GlobalPoint(MouseEventArgs args) {
			SourceElement = (UIElement)args.OriginalSource;
			if (SourceElement == null)
				SourceElement = Application.Current.RootVisual;
			try {
				SourcePoint = args.GetPosition(SourceElement);
			}
			catch {
				SourcePoint = new Point(0, 0);
			}
		}

		public static implicit operator GlobalPoint(MouseEventArgs args) {
			return new GlobalPoint(args);
		}

		public override int GetHashCode() {
			return SourcePoint.GetHashCode();
		}

		public override bool Equals(object obj) {
			if (obj == null || !(obj is GlobalPoint))
				return false;
			return GetPoint(Application.Current.RootVisual).Equals( ((GlobalPoint)obj).GetPoint(Application.Current.RootVisual) );
		}

		/// <summary>
		/// Returns the stored point unchanged when the target is the source element itself;
		/// otherwise maps it through the transform between the two elements, yielding NaN
		/// coordinates if that transform throws.
		/// </summary>
		public virtual Point GetPoint(UIElement target) {
			try {
				if (SourceElement == target)
					return SourcePoint;
				return SourceElement.TransformToVisual(target).Transform(SourcePoint);
			}
			catch {
				return new Point( double.NaN, double.NaN );
			}
		}

		public void Offset(double x, double y) {
			SourcePoint = new Point(SourcePoint.X + x, SourcePoint.Y + y);
		}

		public GlobalPoint GetPointOnElement(UIElement element) {
			return new GlobalPoint(element, GetPoint(element));
		}

		public GlobalPoint GetRootVisualPoint() {
			return GetPointOnElement(Application.Current.RootVisual);
		}
	}
}
