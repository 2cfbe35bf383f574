using System;
using System.Collections.Generic;
using System.Linq;
using Welnotec.Designers.Forms.Containers.Internals;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Shares a length (a container's width or height) among its rows, columns or stack children.
    /// </summary>
    public static class LayoutCalculation
    {
        /// <summary>
        /// Fixed elements take their desired size; the others share what is left in proportion to
        /// their desired sizes (evenly when these are all zero), within their minimum and maximum,
        /// and a Grow element gets no less than its desired size. Elements held at a bound drop out
        /// and the rest share again. A NaN or infinite size gives every element its desired size.
        /// </summary>
        public static List<LayoutElement> DoSizeCalc(double size, List<LayoutElement> elements)
        {
            bool noSize = double.IsNaN(size) || double.IsInfinity(size);
            double left = size;
            var open = new List<LayoutElement>();
            foreach (var element in elements)
            {
                if (noSize || element.Type == LayoutElementType.Fixed)
                {
                    element.FinalSize = Clamp(element, Desired(element));
                    left -= element.FinalSize;
                }
                else
                    open.Add(element);
            }
            while (open.Count > 0)
            {
                double weight = open.Sum(Desired);
                var bound = new List<LayoutElement>();
                foreach (var element in open)
                {
                    double share = weight > 0 ? left * Desired(element) / weight : left / open.Count;
                    element.FinalSize = Clamp(element, share);
                    if (element.FinalSize != share)
                        bound.Add(element);
                }
                if (bound.Count == 0)
                    break;
                foreach (var element in bound)
                {
                    open.Remove(element);
                    left -= element.FinalSize;
                }
            }
            return elements;
        }

        static double Desired(LayoutElement element)
        {
            return double.IsNaN(element.DesiredSize) || element.DesiredSize < 0 ? 0 : element.DesiredSize;
        }

        // NaN bounds are no bounds; a size is never below zero.
        static double Clamp(LayoutElement element, double value)
        {
            double min = double.IsNaN(element.MinSize) ? 0 : Math.Max(0, element.MinSize);
            if (element.Type == LayoutElementType.Grow)
                min = Math.Max(min, Desired(element));
            value = Math.Max(value, min);
            return double.IsNaN(element.MaxSize) ? value : Math.Min(value, element.MaxSize);
        }
    }
}
