// Stand-in for the Silverlight Toolkit's VisualTreeExtensions: walks the visual tree up or down.
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls.Primitives
{
	public static class VisualTreeExtensions
	{
		public static IEnumerable<DependencyObject> GetVisualAncestors(this DependencyObject element)
		{
			for (var parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
				yield return parent;
		}

		public static IEnumerable<DependencyObject> GetVisualDescendants(this DependencyObject element)
		{
			var queue = new Queue<DependencyObject>();
			queue.Enqueue(element);
			while (queue.Count > 0)
			{
				var current = queue.Dequeue();
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
				{
					var child = VisualTreeHelper.GetChild(current, i);
					yield return child;
					queue.Enqueue(child);
				}
			}
		}
	}
}
