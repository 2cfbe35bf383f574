/*
 * Extension methods shared across the UI: hit tests and centre points for elements, finding the
 * polyline segment near a point, listing enum names, counting enumerables and testing prefixes,
 * visual-tree ancestry checks and breadth-first child searches, scrolling a ScrollViewer toward an
 * element, null-safe event raising, and value lookups by reflection or report-row field name. A
 * second namespace block adds an attached boolean property that SetValueNoCallback sets to true
 * around a SetValue call. Code run during that change can read AreHandlersSuspended to tell the
 * value was set this way. Apart from that attached property, the methods keep no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TorveNor.Design.Report.Service.Comunication;

namespace Decisions.Silverlight.UI
{
    public static class Extenders
    {
        #region UIElement Extenders
        /// <summary>
        /// True when the point, converted into the element's own coordinates, lies within
        /// 0..RenderSize on both axes with edges included; e.g. a 100x50 element contains (100, 50)
        /// but not (100.5, 0).
        /// </summary>
        public static bool IsInside(this GlobalPoint location, UIElement element)
        {
            Point point = location.GetPoint(element);

            if (point.X < 0) return false;
            if (point.Y < 0) return false;

            if (point.X > element.RenderSize.Width) return false;
            if (point.Y > element.RenderSize.Height) return false;

            return true;
        }
        /// <summary>
        /// The same test as above with the arguments in the other order.
        /// </summary>
        public static bool IsInside(this UIElement element, GlobalPoint location)
        {
            Point point = location.GetPoint(element);

            if (point.X < 0) return false;
            if (point.Y < 0) return false;

            if (point.X > element.RenderSize.Width) return false;
            if (point.Y > element.RenderSize.Height) return false;

            return true;
        }

        /// <summary>
        /// Pairs the element with its own local centre; e.g. a 200x80 element gives (100, 40)
        /// relative to itself.
        /// </summary>
        public static GlobalPoint CenterOf(this FrameworkElement element)
        {
            return new GlobalPoint(element, new Point(element.RenderSize.Width / 2, element.RenderSize.Height / 2));
        }
        public static Point CenterOf(this FrameworkElement element, UIElement targetElement)
        {
            var localPoint = new Point(element.RenderSize.Width / 2, element.RenderSize.Height / 2);
            var globalPoint = element.TransformToVisual(targetElement).Transform(localPoint);

            return globalPoint;
        }

        #endregion

        #region PointCollection Extenders
        public static int IndexOfSegment(this PointCollection points, Point point, Double radius)
        {
            Point resultPoint;
            return IndexOfSegment(points, point, radius, out resultPoint);
        }
        /// <summary>
        /// Checks segments in order and returns the index i of the first segment from points[i] to
        /// points[i+1] within radius, with segmentPoint as DistanceToSegment sets it; e.g. for
        /// (0,0),(10,0),(10,10) and point (10,5) with radius 1 it returns 1. With fewer than two
        /// points or no match it returns -1 and a NaN point.
        /// </summary>
        public static int IndexOfSegment(this PointCollection points, Point point, Double radius, out Point segmentPoint)
        {

            if (points.Count > 1)
                for (int i = 0; i < points.Count - 1; i++)
                    if (point.DistanceToSegment(points[i], points[i + 1], out segmentPoint) <= radius)
                        return i;

            segmentPoint = new Point(Double.NaN, Double.NaN);
            return -1;
        }
        #endregion

        #region Type Extenders
        /// <summary>
        /// Reads the public static fields, which for an enum are exactly its named members, so two
        /// names sharing one value both appear.
        /// </summary>
        public static String[] GetEnumNames(this Type enumType)
        {
            if (!enumType.IsEnum) throw new ArgumentException("Type is not an enum.", "enumType");

            FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);

            String[] names = new String[fields.Length];

            for (int i = 0; i < fields.Length; i++) names[i] = fields[i].Name;

            return names;
        }
        #endregion

        #region IEnumerable Extenders
        /// <summary>
        /// Uses ICollection.Count when the source provides it; otherwise it walks the whole
        /// sequence once.
        /// </summary>
        public static int Count(this IEnumerable source)
        {
            if (source is ICollection) return ((ICollection)source).Count;

            int result = 0;
            var enumerator = source.GetEnumerator();

            while (enumerator.MoveNext()) result++;

            return result;
        }
        /// <summary>
        /// Compares item by item with Object.Equals; an empty prefix gives true, and a source
        /// shorter than the prefix gives false; e.g. [1,2,3] starts with [1,2] but not with
        /// [1,2,3,4].
        /// </summary>
        public static bool StartsWith<T>(this IEnumerable<T> source, IEnumerable<T> prefix)
        {
            IEnumerator<T> sourceEnumerator = source.GetEnumerator();
            IEnumerator<T> prefixEnumerator = prefix.GetEnumerator();

            while (prefixEnumerator.MoveNext())
            {
                if (!sourceEnumerator.MoveNext()) return false;
                if (!Object.Equals(prefixEnumerator.Current, sourceEnumerator.Current)) return false;
            }

            return true;
        }
        #endregion

        #region DependencyObject Extenders
        /// <summary>
        /// Walks the visual parents upward starting from the element itself, so an element counts
        /// as a child of itself.
        /// </summary>
        public static bool IsChildOf(this DependencyObject element, DependencyObject parent)
        {
            for (var current = element; current != null; current = VisualTreeHelper.GetParent(current))
            {
                if (current == parent) return true;
            }
            return false;
        }

        /// <summary>
        /// Lazy breadth-first search that never yields the start element and yields nothing for a
        /// null one; a null condition searches the whole tree.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject element, Func<UIElement, Boolean> searchInSubTreeCondition)
        {
            if (element != null)
            {
                if (searchInSubTreeCondition == null) searchInSubTreeCondition = (UIElement ui) => true;

                var queue = new Queue<DependencyObject>();
                queue.Enqueue(element);

                while (queue.Count > 0)
                {
                    var current = queue.Dequeue();
                    if (current == null) continue;

                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                    {
                        var child = VisualTreeHelper.GetChild(current, i);

                        // A match is yielded before the condition is checked, so a child of type T
                        // is returned even when its own subtree is then skipped.
                        if (child is T)
                            yield return (T)(object)child;

                        if (child == null) continue;
                        if (child is UIElement && !searchInSubTreeCondition((UIElement)child)) continue;

                        queue.Enqueue(child);
                    }
                }
            }
        }
        /// <summary>
        /// Returns default(T) when nothing matches; because FindChildren is lazy, the search stops
        /// at the first hit.
        /// </summary>
        public static T FindFirstChild<T>(this DependencyObject element, Func<UIElement, Boolean> searchInSubTreeCondition)
        {
            return element.FindChildren<T>(searchInSubTreeCondition).FirstOrDefault();
        }
        #endregion

        #region ScrollViewer Extenders
        /// <summary>
        /// Estimates the element's end position by adding up the RenderSize widths and heights of
        /// the descendants listed up to and including it; if the element is not among them, the
        /// sums cover every descendant.
        /// </summary>
        public static void ScrollToElement(this ScrollViewer scrollViewer, UIElement element)
        {
            var scrollTo = scrollViewer.GetVisualDescendants().Cast<UIElement>();
            double curLength = 0.0, curHeight = 0.0;
            var areEqual = false;
            var index = -1;
            do
            {
                index += 1;
                if (scrollTo.Count() <= index) { break; }
                curLength += scrollTo.ElementAt(index).RenderSize.Width;
                curHeight += scrollTo.ElementAt(index).RenderSize.Height;
                areEqual = scrollTo.ElementAt(index).Equals(element);
            } while (!areEqual);
            // Horizontally it only scrolls forward: when the summed width lies past the viewport's
            // right edge, the offset becomes that width minus the viewport width; e.g. sum 900,
            // viewport 400, offset 0 scrolls to 500.
            if (scrollViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible ||
                scrollViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Auto)
            {
                var targetLenght = (scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth) < curLength;
                if (targetLenght)
                {
                    curLength = curLength - scrollViewer.ViewportWidth;
                    scrollViewer.ScrollToHorizontalOffset(curLength);
                }
            }
            if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Visible ||
                scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Auto)
            {
                // Past the bottom, the target end is aligned to the bottom edge; well above the
                // top, it is likewise aligned to the bottom edge; otherwise the offset stays as it is.
                if ((scrollViewer.VerticalOffset + scrollViewer.ViewportHeight) < curHeight)
                {
                    // E.g. height sum 900, viewport 400 and offset 0: 400 < 900, so the offset
                    // becomes 500.
                    curHeight = curHeight - scrollViewer.ViewportHeight;
                }
                else if ((scrollViewer.VerticalOffset - scrollViewer.ViewportHeight) > curHeight)
                {
                    curHeight = curHeight - scrollViewer.ViewportHeight;
                }
                else
                {
                    curHeight = scrollViewer.VerticalOffset;
                }
                scrollViewer.ScrollToVerticalOffset(curHeight);
            }
        }
        #endregion

        #region EventHandling Extenders
        /// <summary>
        /// With no subscribers the call does nothing; the delegate is read once into the parameter,
        /// so the null check and the call use the same value.
        /// </summary>
        public static void RaiseEvent(this EventHandler @event, object sender, EventArgs e)
        {
            if (@event != null)
                @event(sender, e);
        }
        /// <summary>
        /// The same null check for the generic, routed and property-changed handler types.
        /// </summary>
        public static void RaiseEvent<T>(this EventHandler<T> @event, object sender, T e)
            where T : EventArgs
        {
            if (@event != null)
                @event(sender, e);
        }
        public static void RaiseEvent(this RoutedEventHandler @event, object sender, RoutedEventArgs e)
        {
            if (@event != null)
                @event(sender, e);
        }
        public static void RaiseEvent(this PropertyChangedEventHandler @event, object sender, PropertyChangedEventArgs e)
        {
            if (@event != null)
                @event(sender, e);
        }
        #endregion

        #region Object Extenders
        /// <summary>
        /// Returns the named public property's value by reflection, or null for a null object, a
        /// blank name or no such property.
        /// </summary>
        public static Object GetValue(this Object data, String propertyName)
        {
            if (data == null || String.IsNullOrWhiteSpace(propertyName))
                return null;

            Object result = null;

            var property = data.GetType().GetProperty(propertyName);
            if (property != null)
                result = data.GetType().GetProperty(propertyName).GetValue(data, null);

            return result;
        }
        /// <summary>
        /// Returns the OutputValue of the first data pair whose Name matches exactly, treats a null
        /// Data array as empty, and returns null when no pair matches.
        /// </summary>
        public static Object GetValue(this ReportRow row, String fieldName)
        {
            if (row == null || String.IsNullOrWhiteSpace(fieldName))
                return null;

            var dataPair = (row.Data ?? new TorveNor.ServiceLayer.Services.ContextData.DataPair[0]).FirstOrDefault(dp => dp.Name == fieldName);

            return dataPair == null ? null : dataPair.OutputValue;
        }
        /// <summary>
        /// Only DateTime counts; a boxed nullable DateTime with a value also counts, since boxing
        /// unwraps it.
        /// </summary>
        public static bool IsDate(this Object value)
        {
            if (value == null) return false;

            return IsDate(value.GetType());
        }
        public static bool IsDate(this Type type)
        {
            return type == typeof(DateTime);
        }
        /// <summary>
        /// Covers the built-in integer and floating-point types plus decimal; char, bool, enums and
        /// nullable types are not numbers here.
        /// </summary>
        public static bool IsNumber(this Type type)
        {
            return type == typeof(byte)
                || type == typeof(sbyte)
                || type == typeof(float)
                || type == typeof(short)
                || type == typeof(int)
                || type == typeof(long)
                || type == typeof(ushort)
                || type == typeof(uint)
                || type == typeof(ulong)
                || type == typeof(decimal)
                || type == typeof(double);
        }
        public static bool IsNumber(this Object value)
        {
            if (value == null) return false;

            return IsNumber(value.GetType());
        }
        #endregion
    }
}

namespace Decisions.Silverlight.UI
{
    /// <summary>
    /// Holds the attached flag, which defaults to false, so objects never passed to
    /// SetValueNoCallback read as not suspended.
    /// </summary>
    class ExtensionProperties : DependencyObject
    {
        public static readonly DependencyProperty AreHandlersSuspended =
            DependencyProperty.RegisterAttached("AreHandlersSuspended", typeof(bool), typeof(ExtensionProperties), new PropertyMetadata(false));

        public static void SetAreHandlersSuspended(DependencyObject obj, bool value)
        {
            obj.SetValue(ExtensionProperties.AreHandlersSuspended, value);
        }

        public static bool GetAreHandlersSuspended(DependencyObject obj)
        {
            return (bool)obj.GetValue(ExtensionProperties.AreHandlersSuspended);
        }
    }
    static class Extensions
    {
        public static bool AreHandlersSuspended(this DependencyObject obj)
        {
            return ExtensionProperties.GetAreHandlersSuspended(obj);
        }

        /// <summary>
        /// Sets the flag, sets the value, then clears the flag in finally even if SetValue throws;
        /// anything SetValue triggers synchronously reads the flag as true.
        /// </summary>
        public static void SetValueNoCallback(this DependencyObject obj, DependencyProperty property, object value)
        {
            ExtensionProperties.SetAreHandlersSuspended(obj, true);
            try
            {
                obj.SetValue(property, value);
            }
            finally
            {
                ExtensionProperties.SetAreHandlersSuspended(obj, false);
            }
        }
    }
}
